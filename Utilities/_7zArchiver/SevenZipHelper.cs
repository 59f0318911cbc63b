using System.IO;
using SharpCompress.Archives;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;

namespace Utilities._7zArchiver
{
    public static class SevenZipHelper
    {
        /// <summary>
        /// Unpacks every file of a .7z archive into the folder, creating it when it is missing.
        /// </summary>
        public static void ExtractArchiveFiles(string archivePath, string outputDirectory)
        {
            Directory.CreateDirectory(outputDirectory);

            using (var archive = SevenZipArchive.Open(archivePath))
            {
                archive.WriteToDirectory(outputDirectory, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
            }
        }
    }
}
