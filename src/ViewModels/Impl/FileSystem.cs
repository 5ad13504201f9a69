/*
 * Exposes listing, reading, copying and existence checks for files, plus folder creation, through
 * IFileSystem as direct calls to System.IO statics.
 */
using System.Collections.Generic;
using System.IO;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    internal class FileSystem : IFileSystem
    {
        public IEnumerable<string> GetFilePaths(string folderPath, string searchPattern,
            SearchOption option = SearchOption.TopDirectoryOnly)
        {
            // Files are enumerated lazily, and by default only the top folder is searched.
            return Directory.EnumerateFiles(folderPath, searchPattern, option);
        }

        public byte[] GetAllBytes(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }

        public void CreateDirectoryIfNotExists(string folderPath)
        {
            if (Directory.Exists(folderPath))
                return;

            Directory.CreateDirectory(folderPath);
        }

        public void CopyAndOverWrite(string fromFilePath, string toFilePath)
        {
            // Passing true overwrites an existing destination file instead of throwing.
            File.Copy(fromFilePath, toFilePath, true);
        }

        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }
    }
}
