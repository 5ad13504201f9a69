using System.Collections.Generic;
using System.IO;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    /// <summary>
    /// The file operations of the template dialog and task, kept behind an interface.
    /// </summary>
    public interface IFileSystem
    {
        IEnumerable<string> GetFilePaths(string folderPath, string searchPattern, SearchOption option = SearchOption.TopDirectoryOnly);
        byte[] GetAllBytes(string filePath);
        void CreateDirectoryIfNotExists(string folderPath);
        void CopyAndOverWrite(string fromFilePath, string toFilePath);
        bool FileExists(string filePath);
    }
}
