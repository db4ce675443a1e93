/*
 * Holds the auto-update manifest as plain data: a Record carries a version, the web root URLs, the
 * configuration web path, the file entries to fetch and the programs to start after updating. Each
 * AUFileSystem entry pairs the path it is downloaded from with the path it is written to, and its
 * only logic is a local-path fallback. Utility joins each root URL with an entry's WebPath to
 * download it.
 */
using System.Collections.Generic;

namespace FenneVo {
    namespace Configuration {
        /// <summary>
        /// file-system kind
        /// </summary>
        public enum FileSystemKind {
            Directory = 1,
            File = 2
        }

        /// <summary>
        /// AutoUpdate constructed file system
        /// </summary>
        public class AUFileSystem {
            public int Version;
            public FileSystemKind Kind;
            public string WebPath;
            string localPath;
            /// <summary>
            /// A null, empty or whitespace value stays stored, but the getter then ignores it and
            /// derives the path from WebPath, so only a non-blank assignment takes effect.
            /// </summary>
            public string LocalPath {
                get {
                    if (!string.IsNullOrWhiteSpace(localPath)) {
                        return localPath;
                    }
                    // For example, WebPath "bin/app.dll" with no local path set yields
                    // "bin\app.dll".
                    return WebPath.Replace('/', '\\');
                }
                set {
                    localPath = value;
                }
            }
            public string Checksum;

            public AUFileSystem() {
                Version = 0;
                Kind = FileSystemKind.File;
                WebPath = string.Empty;
                // Assigning empty here leaves LocalPath in fallback mode until a real path is set.
                LocalPath = string.Empty;
                Checksum = string.Empty;
            }
        }

        # region support for execution after update

        /// <summary>
        /// executable file start information
        /// </summary>
        public class AUProcessStartInfo {
            public string WebPath;
            public string Arguments;

            public AUProcessStartInfo() {
                WebPath = string.Empty;
                Arguments = string.Empty;
            }
        }

        # endregion support for execution after update

        /// <summary>
        /// parsed auto-update file record
        /// </summary>
        public class Record {
            public int Version;                                // version

            public List<string> WebRootURL;                    // web-server root URL

            public string ConfigWebPath;                       // configuration web path name

            public List<AUFileSystem> FileSystems;             // file-systems

            public List<AUProcessStartInfo> ExecutableFiles;   // executable files (support for execution after update)

            public Record() {
                Version = 0;
                WebRootURL = new List<string>();
                // Matches the name GetConfigurationPath builds for a process named FutureVIPMain.
                ConfigWebPath = "FutureVIPMain.config.json"; // pre-set configuration file name
                FileSystems = new List<AUFileSystem>();
                ExecutableFiles = new List<AUProcessStartInfo>();
            }
        }
    }
}
