using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks
{
    /// <summary>
    /// Starts the Torrorix document program on a command from INjFileService.GetBasicSystemCommand.
    /// </summary>
    public interface IOpenNewNjDokumentProgramTask
    {
        /// <summary>
        /// The program works for the client and user, in folderPath (relative to the document root
        /// or full), and for fiscalYear when given; fileName, when given, is the document to open.
        /// source names the part of the program that asks.
        /// </summary>
        void Do(string command, int clientId, FiscalYear fiscalYear, int loggedInUserId, string folderPath, string fileName, string source);
    }
}
