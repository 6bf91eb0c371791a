/*
 * Points the native loader at a folder for the current OS and process bitness before the TEDS core
 * library is loaded. The static constructor builds a path of the form <assembly
 * folder>/JYTEDS/lib_win/<win|linux>-<x64|x86> and registers it. On Windows, the first
 * registration sets the default DLL search to the restricted set, then re-adds each existing PATH
 * directory. After that it calls AddDllDirectory for the path. On other platforms the path is
 * appended to LD_LIBRARY_PATH instead. Init only touches the class, so calling it forces the
 * static constructor to run first.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;

namespace ZendaRio.JY.Sensors.TEDS
{
    internal class TEDSCoreLoader
    {
        #region Win32/Linux API
        /// <summary>
        /// Win32 flag for SetDefaultDllDirectories. With it, LoadLibrary searches only the
        /// application folder, System32 and directories added through AddDllDirectory, so PATH
        /// stops being searched.
        /// </summary>
        private const uint LOAD_LIBRARY_SEARCH_DEFAULT_DIRS = 0x00001000;
        /// <summary>
        /// Upper bound on how many PATH directories are registered. Entries beyond the 64th
        /// existing directory are ignored.
        /// </summary>
        private const int MaxRegisteredDirs = 64;

        /// <summary>
        /// Makes sure SetDefaultDllDirectories and the PATH re-registration run once per process,
        /// whatever number of paths are added later.
        /// </summary>
        private static bool _defaultDirsInitialized = false;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetDllDirectory(string lpPathName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr AddDllDirectory(string NewDirectory);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetDefaultDllDirectories(uint DirectoryFlags);

        #endregion


        private static void AddLoadLibPath(string dirName)
        {
            // Location is the full file path of this assembly, so Parent is the folder that holds
            // it.
            var parentDirectory = new DirectoryInfo(Assembly.GetExecutingAssembly().Location).Parent;
            var platformId = Environment.OSVersion.Platform;
            bool isWin = platformId == PlatformID.Win32NT || platformId == PlatformID.Win32S || platformId == PlatformID.Win32Windows;
            // For example, a 64-bit Windows process yields <assembly
            // folder>\JYTEDS\lib_win\win-x64. A 32-bit Linux process yields <assembly
            // folder>/JYTEDS/lib_win/linux-x86.
            var loadPath = Path.Combine(parentDirectory.FullName
                            , dirName
                             , isWin ? (Environment.Is64BitProcess ? "win-x64" : "win-x86") : Environment.Is64BitProcess ? "linux-x64" : "linux-x86");

            RegisterSearchPath(loadPath);
        }

        private static void RegisterSearchPath(string loadPath)
        {
            var platformId = Environment.OSVersion.Platform;
            if (platformId == PlatformID.Win32NT || platformId == PlatformID.Win32S || platformId == PlatformID.Win32Windows)
            {
                // The order matters. Restricting the default search removes PATH from it, so the
                // PATH directories are added back right after, and only then is the library folder
                // added.
                if (!_defaultDirsInitialized)
                {
                    SetDefaultDllDirectories(LOAD_LIBRARY_SEARCH_DEFAULT_DIRS);
                    _defaultDirsInitialized = true;
                    RegisterPathEnvironmentDirectories();
                }
                // Use AddDllDirectory so concurrent SetDllDirectory calls in other libs don't silently replace it
                AddDllDirectory(loadPath);
            }
            else
            {
                var ldLibraryPath = Environment.GetEnvironmentVariable("LD_LIBRARY_PATH") ?? string.Empty;
                // Contains is a plain substring test, so a path already present, even inside a
                // longer entry, is not appended again. When the variable is unset, the result
                // starts with a colon, e.g. ":/app/JYTEDS/lib_win/linux-x64".
                if (!ldLibraryPath.Contains(loadPath))
                {
                    var newPath = ldLibraryPath + ":" + loadPath;
                    Environment.SetEnvironmentVariable("LD_LIBRARY_PATH", newPath);
                }
            }
        }

        /// <summary>
        /// Registers each existing directory on the process PATH with the loader via AddDllDirectory.
        /// </summary>
        private static void RegisterPathEnvironmentDirectories()
        {
            var pathEnv = Environment.GetEnvironmentVariable("PATH");
            if (string.IsNullOrEmpty(pathEnv))
            {
                return;
            }

            var count = 0;
            // Split on ';' only. Do not use Path.PathSeparator here: on Linux .NET, Path.PathSeparator is ':',
            // which breaks Windows PATH entries (every path contains a colon).
            foreach (var rawEntry in pathEnv.Split(';'))
            {
                // Trim removes spaces around an entry. Empty pieces, such as those from ";;" or a
                // trailing ';', are skipped.
                var dir = rawEntry?.Trim();
                if (string.IsNullOrEmpty(dir))
                {
                    continue;
                }

                // Any exception from checking or adding one entry is swallowed, so a malformed
                // entry does not stop the remaining PATH directories from being registered.
                try
                {
                    if (Directory.Exists(dir))
                    {
                        AddDllDirectory(dir);
                        // Only directories that exist count toward the MaxRegisteredDirs limit.
                        count++;
                        if (count >= MaxRegisteredDirs)
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Runs once, before the first use of any member, so calling Init is enough to register the
        /// library folder.
        /// </summary>
        static TEDSCoreLoader()
        {
            AddLoadLibPath(Path.Combine("JYTEDS", "lib_win"));
        }

        /// <summary>
        /// Has no effect beyond setting a flag. Its purpose is to trigger the static constructor
        /// from TEDSImport before any native call.
        /// </summary>
        public static void Init()
        {
            if (!_isLoad)
            {
                _isLoad = true;
            }
        }

        private static bool _isLoad = false;
    }
}
