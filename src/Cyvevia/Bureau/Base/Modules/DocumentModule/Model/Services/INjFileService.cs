using Cyvevia.Bureau.Data.Enums;

namespace Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services
{
    /// <summary>
    /// Tells Torrorix ("Nj") files, the files of the bureau's own document program, and their kinds.
    /// </summary>
    public interface INjFileService
    {
        /// <summary>
        /// Takes a path, a file name or only an extension with its dot.
        /// </summary>
        bool IsNjFile(string filePath);

        /// <summary>
        /// Whether the Torrorix file has been split into parts for sharing, which must be merged
        /// before it is checked in; file names the parts.
        /// </summary>
        bool CheckIfNjFileIsSplited(string filePath, out string file);

        /// <summary>
        /// Whether it is a Torrorix tax file, whose name starts with "Skatt" and holds its year.
        /// </summary>
        bool CheckIfNjFileIsSkatt(string fileName);

        /// <summary>
        /// The year in a tax file's name: "Skatt 2023.njd" gives 2023, a name without a year 0.
        /// </summary>
        int GetSkattYearByFileName(string fileName);

        /// <summary>
        /// The command that has the Torrorix program programName make a new document of the type.
        /// </summary>
        string GetBasicSystemCommand(string programName, DocumentTypeEnum documentType);
    }
}
