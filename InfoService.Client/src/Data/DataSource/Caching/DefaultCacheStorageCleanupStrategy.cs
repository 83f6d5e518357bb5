using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Helpers;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching
{
    /// <summary>
    /// Represents a cache storage's cleanup strategy.
    /// </summary>
    public class DefaultCacheStorageCleanupStrategy : ICacheStorageCleanupStrategy
    {
        /// <summary>
        /// A cache delete queue item prefix designating a high priority (critical) item.
        /// Folders in the critical queue are synchronously verified each time <see cref="DataSource"/> is initialized.
        /// </summary>
        [NotNull]
        public readonly string DeleteQueueCriticalFilePrefix = ".deleteQueueCritical-";

        /// <summary>
        /// A cache delete queue item prefix designating a cleanup item.
        /// Folders in the cleanup queue are verified asynchronously after each active folder is verified.
        /// If the queue is empty, no cleanup is performed.
        /// </summary>
        [NotNull]
        public readonly string DeleteQueueFilePrefix = ".deleteQueue-";

        /// <inheritdoc />
        public void RunCacheConsistencyVerification([NotNull] string cacheRoot, [NotNull] IFileSystem fileSystem)
        {

            Assert.ArgumentNotNullOrEmpty(cacheRoot, "cacheRoot");
            Assert.ArgumentNotNull(fileSystem, "fileSystem");

            // Runs the critical queue synchronously, then hands any non-critical queue entries to
            // a background task; throws InvalidOperationException if a critical folder cannot be
            // removed.
            RemoveQueuedForDeletionFolders(cacheRoot, false, fileSystem);
        }

        /// <inheritdoc />
        public virtual void RunRevisionChangeCleanup(
            [NotNull] string cacheRoot, 
            [NotNull] string newDataRevision, 
            [CanBeNull] string previousWorkingRevision,
            [NotNull] IFileSystem fileSystem)
        {
            Assert.ArgumentNotNullOrEmpty(cacheRoot, "cacheRoot");
            Assert.ArgumentNotNullOrEmpty(newDataRevision, "newDataRevision");
            Assert.ArgumentNotNull(fileSystem, "fileSystem");

            // Critical leftovers are cleared first so that a half-migrated folder from an earlier
            // failed upgrade cannot be mistaken for valid data by the upgrade check below.
            RemoveQueuedForDeletionFolders(cacheRoot, true, fileSystem);

            // An unparsable revision yields null here, which makes the upgrade check return false,
            // so the cache is simply rebuilt from scratch.
            var newVersion = SemanticDataVersion.TryParse(newDataRevision);
            var previousVersion = previousWorkingRevision != null 
                ? SemanticDataVersion.TryParse(previousWorkingRevision) 
                : null;

            // The upgrade must run before old folders are deleted: it moves the previous folder to
            // the new name, and the deletion pass then keeps only the folder named after
            // newDataRevision.
            PerformDataUpgradeIfAvailable(cacheRoot, newVersion, previousVersion, fileSystem);
            DeleteOldRevisionFolders(cacheRoot, newDataRevision, fileSystem);
        }

        /// <summary>
        /// Creates a task queue file in the passed <paramref name="cacheRoot"/> called <paramref name="directoryName"/>.
        /// </summary>
        /// <param name="cacheRoot">Cache folder root.</param>
        /// <param name="directoryName">Task name.</param>
        /// <param name="fileSystem">File system operations provider.</param>
        /// <param name="addToCriticalQueue">
        /// If <c>true</c>, task will be accomplished as soon as possible on the next <see cref="DataSource"/> acquisition.
        /// If <c>false</c>, the task will be accomplished in background and with very low priority.
        /// </param>
        [NotNull]
        protected virtual FsCleanupGuard CreateDeleteQueueFileGuard(
            [NotNull] string cacheRoot,
            [NotNull] string directoryName,
            [NotNull] IFileSystem fileSystem,
            bool addToCriticalQueue)
        {
            // The prefix is the only thing separating the two queues; the folder name follows it
            // unchanged, so a queue file's name minus the prefix is the folder to delete.
            var prefix = addToCriticalQueue
                ? this.DeleteQueueCriticalFilePrefix
                : this.DeleteQueueFilePrefix;

            var queueFilePath = fileSystem.Path.Combine(cacheRoot, $"{prefix}{directoryName}");
            // An empty marker file is enough, since only the file name carries information.
            fileSystem.File.WriteAllText(queueFilePath, string.Empty);

            // The guard deletes the marker on dispose unless cleanup is disabled, so a disabled
            // guard leaves the folder queued for a later pass.
            return new FsCleanupGuard(queueFilePath, true, fileSystem);
        }

        /// <summary>
        /// Determines of a data structure upgrade is available. Data upgrade may not be performed in case of environment protocol
        /// version bump or complete recache.
        /// </summary>
        /// <param name="cacheRoot">The cache root.</param>
        /// <param name="newDataVersion">The new data version.</param>
        /// <param name="previousDataVersion">The previous data version.</param>
        /// <param name="fileSystem">The file system provider.</param>
        /// <returns>Returns <c>true</c>, if data upgrade may be performed. Otherwise, <c>false</c> is returned.</returns>
        [ContractAnnotation("newDataVersion:null => false")]
        [ContractAnnotation("previousDataVersion:null => false")]
        protected virtual bool DataUpgradeIsAvailable(
            [NotNull] string cacheRoot,
            [CanBeNull] SemanticDataVersion newDataVersion,
            [CanBeNull] SemanticDataVersion previousDataVersion,
            [NotNull] IFileSystem fileSystem)
        {
            if (newDataVersion == null)
            {
                return false;
            }

            // if not null, must have identical environment protocol version
            if (previousDataVersion == null)
            {
                return false;
            }

            // Data can only be carried forward when both revisions share the same DataVersion
            // part, compared case-insensitively; otherwise the old data is treated as
            // incompatible.
            if (!newDataVersion.DataVersion.Equals(previousDataVersion.DataVersion, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // if the new folder already exists, this is not a case of a data upgrade as is if we have already migrated
            // data from the version in this migration, it would have been stored in a folder 'CacheSem-<...>-default'
            // if in this case folder 'CacheSem-<...>-env1' exists, it means that the performed migration has completely
            // failed and could not be attributed or received a proper handler, so the previous cache must be completely
            // invalidated
            var newFolderPath = fileSystem.Path.Combine(cacheRoot, newDataVersion.ToString());
            // The target folder must not exist yet, or the folder rename below would fail or
            // collide with data already in place.
            if (fileSystem.Directory.Exists(newFolderPath))
            {
                return false;
            }

            // finally, check that the old folder exists
            var previousWorkingFolderPath = fileSystem.Path.Combine(cacheRoot, previousDataVersion.ToString());
            if (!fileSystem.Directory.Exists(previousWorkingFolderPath))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the directories that are not relevant for the new data revision.
        /// </summary>
        /// <param name="cacheRoot">The cache root.</param>
        /// <param name="newDataRevision">The data revision that replaces/replaced all directories that are about to be deleted.</param>
        /// <param name="fileSystem">The file system provider.</param>
        protected virtual void DeleteOldRevisionFolders(
            [NotNull] string cacheRoot,
            [NotNull] string newDataRevision,
            [NotNull] IFileSystem fileSystem)
        {
            var cacheRootDir = fileSystem.DirectoryInfo.FromDirectoryName(cacheRoot);

            foreach (var dir in cacheRootDir.EnumerateDirectories())
            {
                // Only the folder whose name exactly matches the new revision, ignoring case,
                // survives; every other subfolder, including unrelated ones, is deleted or queued.
                if (dir.Name.Equals(newDataRevision, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Errors are muted and the folder goes to the low-priority queue, so a locked old
                // folder never blocks a revision change.
                this.RemoveDirectoryOrQueue(cacheRoot, dir.Name, fileSystem, false, true);
            }
        }

        /// <summary>
        /// Deletes the index.json and index.min.json files after a data upgrade.
        /// </summary>
        /// <param name="newDataFolderPath">Path to new data folder.</param>
        /// <param name="fileSystem">Files system provider.</param>
        protected virtual void DeleteVolatileFilesAfterUpgrade(
            [NotNull] string newDataFolderPath, 
            [NotNull] IFileSystem fileSystem)
        {
            // The index files are removed after the rename so that they are downloaded again for
            // the new revision instead of being reused from the old one.
            fileSystem.File.DeleteIfExists(fileSystem.Path.Combine(newDataFolderPath, "index.json"));
            fileSystem.File.DeleteIfExists(fileSystem.Path.Combine(newDataFolderPath, "index.min.json"));
        }

        /// <summary>
        /// Performs the data upgrade, if allowed under current circumstances.
        /// </summary>
        /// <param name="cacheRoot">The cache root.</param>
        /// <param name="newVersion">The new version.</param>
        /// <param name="previousVersion">The previous version.</param>
        /// <param name="fileSystem">The file system provider.</param>
        protected virtual void PerformDataUpgradeIfAvailable(
            [NotNull] string cacheRoot,
            [CanBeNull] SemanticDataVersion newVersion,
            [CanBeNull] SemanticDataVersion previousVersion,
            [NotNull] IFileSystem fileSystem)
        {
            if (!DataUpgradeIsAvailable(cacheRoot, newVersion, previousVersion, fileSystem))
            {
                return;
            }

            var newFolderName = newVersion.ToString();
            var newFolderPath = fileSystem.Path.Combine(cacheRoot, newFolderName);
            var previousWorkingFolderPath = fileSystem.Path.Combine(cacheRoot, previousVersion.ToString());

            // The critical marker for the new folder exists for the whole upgrade; if the process
            // dies mid-move, the next start deletes the partially moved folder.
            using (var guard = this.CreateDeleteQueueFileGuard(cacheRoot, newFolderName, fileSystem, true))
            {
                try
                {
                    // perform the upgrade via folder rename
                    fileSystem.Directory.Move(previousWorkingFolderPath, newFolderPath);

                    // If only this delete fails, the new folder exists, and the catch below
                    // deletes it entirely, so the data is then downloaded again.
                    DeleteVolatileFilesAfterUpgrade(newFolderPath, fileSystem);
                }
                catch (Exception)
                {
                    // if such directory exists, the exception was occurred while performing the upgrade
                    // otherwise, the issue is with previousWorkingFolderPath not being directy deletable
                    // A move failure that left no new folder is swallowed here; the
                    // previous folder is then handled by the old-folder deletion pass.
                    if (fileSystem.Directory.Exists(newFolderPath))
                    {
                        // if we could not upgrade data to a new directory, we should delete the broken directory
                        try
                        {
                            // ensure we do not lose the cleanup guard entry due to deletion of the containing directory
                            // which may not be accomplished if no exception is thrown here
                            guard.DisableCleanup();
                            // With cleanup disabled, a failed delete leaves the critical marker in
                            // place so that the next verification retries the removal.
                            fileSystem.Directory.Delete(newFolderPath, true);
                            // Only reached once the delete succeeds, so the marker is removed on
                            // dispose.
                            guard.EnableCleanup();
                        }
                        catch (Exception ex)
                        {
                            throw new InvalidOperationException("Cache migration failed and corrupted directory " +
                                                                "cannot be deleted. Please restart the tool and " +
                                                                "try to use data again.", ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Attempts to directly a cache folder under a <paramref name="cacheRoot"/>. In case of failure, adds
        /// it to a deletion queue.
        /// </summary>
        /// <param name="cacheRoot">The cache root.</param>
        /// <param name="directoryName">The directory name.</param>
        /// <param name="fileSystem">The file system provider.</param>
        /// <param name="addToCriticalQueue">Whether to add directory to faster critical queue.</param>
        /// <param name="muteException">Whether to mute exception, not to break the flow in case when the directory
        /// has been queued for deletion.</param>
        protected virtual void RemoveDirectoryOrQueue(
            [NotNull] string cacheRoot, 
            [NotNull] string directoryName, 
            [NotNull] IFileSystem fileSystem,
            bool addToCriticalQueue,
            bool muteException)
        {
            // The marker is written before the delete is attempted, so even a crash during the
            // delete leaves the folder queued.
            using (var guard = this.CreateDeleteQueueFileGuard(cacheRoot, directoryName, fileSystem, addToCriticalQueue))
            {
                // Cleanup stays disabled until the delete succeeds; any failure keeps the queue
                // marker on disk. A folder that is already gone counts as deleted.
                guard.DisableCleanup();

                try
                {
                    fileSystem.Directory.DeleteIfExists(fileSystem.Path.Combine(cacheRoot, directoryName), true);
                    guard.EnableCleanup();
                }
                catch (Exception)
                {
                    if (muteException)
                    {
                        // Returning from inside the using block still disposes the guard, but with
                        // cleanup disabled the marker is kept.
                        return;
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// <para>Deletes the tasks that were queued because the directory was in use before or while another task
        /// was executed.</para>
        /// <para>
        /// If tasks are not deleted immediately because of an exception, they are added to the back of a low
        /// priority cleanup queue which is processed after all folders are working. It if is detected that such folder
        /// is in use, the exception is muted, as safe deletion cannot be guaranteed.
        /// </para>
        /// </summary>
        /// <param name="cacheRoot">The cache root.</param>
        /// <param name="criticalQueueOnly">If <c>true</c>, then only queue files with <see cref="DeleteQueueCriticalFilePrefix"/>
        /// are targeted.</param>
        /// <param name="fileSystem">The file system provider.</param>
        /// <exception cref="InvalidOperationException">Thrown if unable to perform the necessary cache folder deletions.</exception>
        protected virtual void RemoveQueuedForDeletionFolders(
            [NotNull] string cacheRoot,
            bool criticalQueueOnly, 
            [NotNull] IFileSystem fileSystem)
        {
            // When the root is missing there is nothing queued, and GetFiles would throw.
            if (!fileSystem.Directory.Exists(cacheRoot))
            {
                return;
            }

            // This always reads the critical queue, whatever criticalQueueOnly says; that flag
            // only decides whether the non-critical queue runs too.
            foreach (var task in GetQueuedForDeletionDirectoryNames(true, cacheRoot, fileSystem))
            {
                try
                {
                    // Re-queues into the critical queue, which rewrites the same marker, so a
                    // failed entry stays critical for the next run.
                    this.RemoveDirectoryOrQueue(cacheRoot, task, fileSystem, true, false);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Unable to delete directory: {fileSystem.Path.Combine(cacheRoot, task)}. " +
                                                        "Cannot proceed because cache consistency cannot be guaranteed.", ex);
                }
            }

            if (criticalQueueOnly)
            {
                return;
            }

            // The list is copied into an array before the background task starts, so the task does
            // not enumerate the directory while it writes marker files into it.
            var nonCriticalQueue = this.GetQueuedForDeletionDirectoryNames(false, cacheRoot, fileSystem).ToArray();

            if (nonCriticalQueue.Length == 0)
            {
                return;
            }

            // schedule removal of other directories that are probably in use using Task.Factory.StartNew
#pragma warning disable CS4014
            Task.Factory.StartNew(() =>
            {
                foreach (var task in nonCriticalQueue)
                {
                    // A failed entry is re-queued as non-critical and its error muted; the task is
                    // never awaited, so nothing surfaces to the caller.
                    this.RemoveDirectoryOrQueue(cacheRoot, task, fileSystem, false, true);
                }
            });
#pragma warning restore CS4014

        }

        /// <summary>
        /// Gets queued for deletion directory names.
        /// </summary>
        /// <param name="criticalQueue">Whether to use critical queue.</param>
        /// <param name="cacheRoot">The cache root.</param>
        /// <param name="fileSystem">The file system provider.</param>
        [NotNull, ItemNotNull]
        private IEnumerable<string> GetQueuedForDeletionDirectoryNames(
            bool criticalQueue, 
            [NotNull] string cacheRoot,
            [NotNull] IFileSystem fileSystem)
        {
            var prefix = criticalQueue
                ? this.DeleteQueueCriticalFilePrefix
                : this.DeleteQueueFilePrefix;

            var resultFolderNames = fileSystem.Directory
                .GetFiles(cacheRoot, prefix + "*", SearchOption.TopDirectoryOnly)
                .Select(file => fileSystem.Path.GetFileName(file).Substring(prefix.Length));

            foreach (var folderName in resultFolderNames)
            {
                yield return folderName;
            }
        }
    }
}
