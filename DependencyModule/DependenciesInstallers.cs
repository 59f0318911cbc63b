/*
 * Downloads and installs the runtime and cipher library packages for the current process bitness.
 * Each public installer builds a file name from Is_x64_Process and downloads that file from
 * FTPServerUrl into the local dependencies folder through DownloadFile. It then either runs the
 * VC++ redistributable silently or extracts the 7z archive next to the executable. Both installers
 * share one static lock, so within the process only one of them runs at a time.
 */
using System;
using Utilities;
using System.IO;
using System.Net;
using Utilities._7zArchiver;
using log4net;

namespace DependencyModule
{
    public static class DependenciesInstallers
    {
        private static readonly ILog Log = LogManager.GetLogger("DependencyInstaller");
        /// <summary>
        /// Static and shared by both installers, so one installer's download and install steps
        /// never interleave with the other's.
        /// </summary>
        private static object _locker = new object();

        public static void InstallVC2015()
        {
            lock (_locker)
            {
                var fileName = DependencyProperties.Is_x64_Process ? "vc_redist.x64.exe" : "vc_redist.x86.exe";

                var localFilePath = Path.Combine(DependencyProperties.LocalDirectory, fileName);

                // For a 64-bit process the URI is FTPServerUrl followed by
                // Microsoft_Visual_Cpp/2015_Update_3_RC/vc_redist.x64.exe.
                string uri = $@"{DependencyProperties.FTPServerUrl}Microsoft_Visual_Cpp/2015_Update_3_RC/{fileName}";

                DownloadFile(uri, localFilePath);

                // DownloadFile leaves an already cached copy in place, so a previously downloaded
                // installer is reused here.
                if (File.Exists(localFilePath))
                {
                    // The /passive and /norestart switches install with only a progress window and
                    // without rebooting; any command output is logged.
                    var cmdResult = CmdCommand.RunCmdCommand(localFilePath + " /install /passive /norestart", false);

                    if (!string.IsNullOrEmpty(cmdResult))
                    {
                        Log.Info(cmdResult);
                    }
                }
            }
        }

        public static void InstallCipherLibs()
        {
            lock (_locker)
            {
                var fileName = DependencyProperties.Is_x64_Process ? "x64.7z" : "x86.7z";

                // The archive is cached under LocalDirectory\CipherLibsV3, for example as x64.7z
                // for a 64-bit process.
                var localFilePath = Path.Combine(DependencyProperties.LocalDirectory, Path.Combine(DependencyProperties.CipherLibsDir, fileName));

                string uri = $@"{DependencyProperties.FTPServerUrl}CipherLibsV3/{fileName}";

                DownloadFile(uri, localFilePath);

                if (File.Exists(localFilePath))
                {
                    try
                    {
                        Log.Info("Розпаковуємо файл: (" + Path.GetFileName(localFilePath) + ")...");

                        // The extraction target is CurrentDirectory\CipherLibsV3\x64 (or x86), the
                        // same folder that IsCipherLibsInstalled inspects.
                        var localLibPath = Path.Combine(Path.Combine(DependencyProperties.CurrentDirectory, DependencyProperties.CipherLibsDir), Path.GetFileNameWithoutExtension(fileName));

                        SevenZipHelper.ExtractArchiveFiles(localFilePath, localLibPath);

                        Log.Info("Розпаковка файлу (" + Path.GetFileName(localFilePath) + ") завершена.");
                    }
                    catch (Exception ex)
                    {
                        // Extraction errors are logged and not rethrown, so the caller goes on and
                        // rechecks the dependency.
                        Log.Error($"Помилка під час розархівування CipherLibsV3.\n {ex.Message}", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Downloads only when no file exists at filePath, creating the folder first if needed. Any
        /// existing file counts as already downloaded, and download exceptions reach the caller.
        /// </summary>
        private static void DownloadFile(string uri, string filePath)
        {
            string localDirPath = Path.GetDirectoryName(filePath);

            if (!File.Exists(filePath))
            {
                if (!Directory.Exists(localDirPath))
                {
                    Directory.CreateDirectory(localDirPath);
                }

                Log.Info("Завантажуємо необхідні файли (" + Path.GetFileName(filePath) + ")...");

                using (WebClient webClient = new WebClient())
                {
                    webClient.DownloadFile(uri, filePath);

                    Log.Info("Необхідні файли завантажено (" + Path.GetFileName(filePath) + ").");
                }
            }
        }
    }
}
