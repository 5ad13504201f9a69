namespace Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks
{
    /// <summary>
    /// Checks names of archive files and folders against Windows' rules and the archive's lengths.
    /// </summary>
    public interface IValidateFolderOrFileNameTask
    {
        int FileNameMaximalLength { get; }

        int FolderNameMaximalLength { get; }

        /// <summary>
        /// Checks the name, and with folderFullPath (may be null) the length of the file's full path.
        /// Whether the file exists is left to the caller.
        /// </summary>
        bool ValidateFileName(string fileName, string folderFullPath, out string errorMessage);

        /// <summary>
        /// Checks the name of a folder to be at relativeFolderPath (relative to the document root)
        /// below the client's node parentNodeId: its name, its full path's length and that no other
        /// folder there has the name. result.ErrorMessage tells why not.
        /// </summary>
        bool ValidateFolderName(string relativeFolderPath, string folderName, int? parentNodeId, int clientId, ref IValidateFolderOrFileNameResult result);
    }
}
