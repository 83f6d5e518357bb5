CREATE TABLE Items (Id uniqueidentifier NOT NULL);
