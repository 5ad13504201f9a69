/*
 * Opens the rename dialog for an archive folder. It seeds the dialog's view model with the
 * folder's current name and its DocumentNode, and leaves the rename itself to the dialog and that
 * view model.
 */
using System.Windows;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    public class RenameArchiveFolderTask : IRenameArchiveFolderTask
    {
        private ISetupConfigurator configurator;
        private IDocumentFolderFacade documentfolderFacade;

        public RenameArchiveFolderTask(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
            // Resolved once and reused by every Do call, so each call overwrites the values the
            // previous dialog left behind.
            RenameFolderDialogVM = configurator.Resolve<IRenameFolderDialogVM>();
            documentfolderFacade = configurator.Resolve<IDocumentFolderFacade>();
        
        }

        public IRenameFolderDialogVM RenameFolderDialogVM { get; set; }
        public void Do(string oldFoldername, string newFolderName, DocumentNode documentNode)
        {
            RenameFolderDialogVM.OldNameB.Value = oldFoldername;
            RenameFolderDialogVM.DocumentNodeB.Value = documentNode;

            // The new-name field is pre-filled with the current name, so the dialog opens with the
            // existing name ready to edit.
            RenameFolderDialogVM.NewNameB.Value = oldFoldername;
            DialogOptions options = new DialogOptions
            {
                DialogTitle = ResourcesDocumentManagerModule.Change_Folder_name,
                AllowResize = true,
                DialogSize = new Size(400, 225)
            };
            // Shown with the change-folder-name title, resizable, at 400 by 225.
            DialogProvider.ShowDialogDefault.ShowDialog<RenameFolderDialogView>(RenameFolderDialogVM, options);
        }
    }
}
