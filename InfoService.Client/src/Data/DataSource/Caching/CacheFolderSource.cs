using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching
{
    /// <summary>
    /// Provides possible cache folders.
    /// </summary>
    public class CacheFolderSource : ICacheFolderSource
    {

        /// <summary>Gets the default possible cache folders.</summary>
        [NotNull]
        public static readonly string[] DefaultCacheFolders =
                // 1. A new system-wide cache stored in "%PROGRAMDATA%\Sitecore\Sitecore Information Service" (
                // "C:\ProgramData\Sitecore..." for Windows 7 or later.
                // 2. A new legacy user-local cache stored in "%APPDATA%\Sitecore\Sitecore Information Service" (
                // "%USERPROFILE%\AppData\Sitecore..." for Windows 7 or later.
                // Previously, "%LOCALAPPDATA%" was used here, but it was determined that a system-wide cache would be
                // more resilient in case when Information Service client is accessed from non-interactive user accounts
                // 3. A customizable temp location (default is %TEMP% which is a local directory).
                "%PROGRAMDATA%;%APPDATA%;%TEMP%".Split(';')
                    .Select(Environment.ExpandEnvironmentVariables)
                    .Select(
                        root => System.IO.Path.Combine(root, CacheFolderSource.AppSpecificCacheFolderSuffix))
                    .ToArray();

        /// <summary>The cache folder name suffix</summary>
        [PublicAPI]
        public const string AppSpecificCacheFolderSuffix = @"Sitecore\Sitecore Information Service";

        /// <inheritdoc />
        public IEnumerable<string> CacheFolders { get; }

        /// <summary>Gets the file system provider.</summary>
        [NotNull]
        private IFileSystem FileSystem { get; }

        /// <summary>Initializes a new instance of the <see cref="CacheFolderSource" /> class.</summary>
        /// <param name="cacheFolders">Possible cache folders in order of preference.</param>
        /// <param name="fileSystem">The file system provider.</param>
        [PublicAPI]
        public CacheFolderSource(
            [NotNull] IEnumerable<string> cacheFolders,
            [NotNull] IFileSystem fileSystem)
        {
            Assert.ArgumentNotNull(cacheFolders, "cacheFolders");
            Assert.ArgumentNotNull(fileSystem, "fileSystem");

            this.CacheFolders = cacheFolders.ToArray();
            this.FileSystem = fileSystem;
        }

        /// <inheritdoc />
        public string GetWritableCacheFolder()
        {
            // check if each cache folder is writable
            foreach (var subFolderPath in this.CacheFolders)
            {
                if (this.TryCreateWritableCacheFolder(subFolderPath))
                {
                    // The first candidate that passes both the file check and the directory check
                    // wins, so order means preference.
                    return subFolderPath;
                }
            }

            // Reached only when every candidate fails, or when the list is empty.
            throw new InvalidOperationException(
                $"Cannot get read-write access to any of cache folders:{Environment.NewLine}" +
                string.Join(Environment.NewLine, this.CacheFolders));
        }

        /// <summary>
        /// Attempts to create a cache subfolder in the specified folder.
        /// </summary>
        /// <param name="subFolderPath">The subfolder path.</param>
        private bool TryCreateWritableCacheFolder([NotNull] string subFolderPath)
        {
            try
            {
                if (!this.FileSystem.Directory.Exists(subFolderPath))
                {
                    this.FileSystem.Directory.CreateDirectory(subFolderPath);
                }

                // ensure read-write access
                var file = $"WRITE_CHECK_{Guid.NewGuid()}.txt";
                var filePath = this.FileSystem.Path.Combine(subFolderPath, file);
                this.FileSystem.File.WriteAllText(filePath, "WRITE_CHECK");
                this.FileSystem.File.Delete(filePath);

                var directory = $"WRITE_CHECK_{Guid.NewGuid()}";
                var directoryPath = this.FileSystem.Path.Combine(subFolderPath, directory);
                this.FileSystem.Directory.CreateDirectory(directoryPath);
                this.FileSystem.Directory.Delete(directoryPath);
                
                return true;
            }
            catch
            {
                // Any failure, such as access denied or an invalid path, moves the search on to
                // the next candidate.
                return false;
            }
        }
    }
}
