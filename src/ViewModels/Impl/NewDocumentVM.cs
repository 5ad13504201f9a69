/*
 * Validates a proposed document file name for a folder below the document manager's root folder
 * and reports any problem through ErrorMessageB; it creates nothing itself.
 */
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Windows;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Base.Services.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    public class NewDocumentVM : ViewModelBase, INewDocumentVM
    {
        private Bureau.Base.Modules.DocumentModule.Model.Tasks.IValidateFolderOrFileNameTask validateFileNameTask;

        public NewDocumentVM(ISetupConfigurator configurator)
        {
            CreateDocumentInFolderB = configurator.Create<string>();
            FileNameToCreateB = configurator.Create<string>();
            FileExtensionB = configurator.Create<string>();
            ErrorMessageB = configurator.Create<string>();

            // The validation task is resolved once from the configurator and reused for every
            // call.
            validateFileNameTask = configurator.Resolve<Bureau.Base.Modules.DocumentModule.Model.Tasks.IValidateFolderOrFileNameTask>();
        }

        public IBoundProperty<string> CreateDocumentInFolderB { get; set; }

        public IBoundProperty<string> FileNameToCreateB { get; set; }

        public IBoundProperty<string> ErrorMessageB { get; set; }

        public IBoundProperty<string> FileExtensionB { get; set; }

        public bool AddDocumentExecute()
        {
            string message = string.Empty;
            // The folder is relative to SystemManager.RootFolderPathForDocumentManager; under
            // Path.Combine rules, a rooted CreateDocumentInFolderB value replaces the root
            // entirely.
            string folderPath = Path.Combine(SystemManager.RootFolderPathForDocumentManager, CreateDocumentInFolderB.Value);

            if (!validateFileNameTask.ValidateFileName(FileNameToCreateB.Value, folderPath, out message))
            {
                this.ErrorMessageB.Value = message;
                return false;
            }

            // On success ErrorMessageB keeps whatever an earlier failed attempt put there.
            return true;
        }
    }
}
