using System.Diagnostics;
using System.IO;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;

namespace Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks.Impl
{
    public class OpenNewNjDokumentProgramTask : IOpenNewNjDokumentProgramTask
    {
        /// <summary>
        /// Runs SystemManager.NjProgramPath with the command followed by /client:, /user:, /folder:,
        /// /source: and, when given, /fiscalyear: (its id) and /file:.
        /// </summary>
        public void Do(string command, int clientId, FiscalYear fiscalYear, int loggedInUserId, string folderPath, string fileName, string source)
        {
            var folder = Path.Combine(SystemManager.RootFolderPathForDocumentManager, folderPath);
            var arguments = $"{command} /client:{clientId} /user:{loggedInUserId} /folder:\"{folder}\" /source:{source}";
            if (fiscalYear != null)
            {
                arguments += " /fiscalyear:" + fiscalYear.Id;
            }

            if (fileName != null)
            {
                arguments += $" /file:\"{fileName}\"";
            }

            Process.Start(SystemManager.NjProgramPath, arguments);
        }
    }
}
