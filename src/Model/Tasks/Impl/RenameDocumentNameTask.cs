/*
 * Opens the rename dialog for a single document. It passes the administrator id, whether the
 * change is limited to the database, the current name and the Document to the view model the
 * dialog works with.
 */
using System.Windows;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    public class RenameDocumentNameTask : IRenameDocumentNameTask
    {
        public RenameDocumentNameTask(ISetupConfigurator configurator)
        {
            // One view model instance is kept, so values set by one Do call stay until the next
            // call overwrites them.
            RenameDocumentDialogVM = configurator.Resolve<IRenameDocumentDialogVM>();
        }

        public IRenameDocumentDialogVM RenameDocumentDialogVM { get; set; }


        public void Do(string oldFoldername, string newFolderName, Document document,int adminId, bool changeOnlyInDatabase)
        {
            RenameDocumentDialogVM.AdminId = adminId;
            RenameDocumentDialogVM.ChangeOnlyInDb = changeOnlyInDatabase;

            RenameDocumentDialogVM.OldNameB.Value = oldFoldername;
            // Pre-filled with the current name, so the edit field starts from the existing file
            // name.
            RenameDocumentDialogVM.NewNameB.Value = oldFoldername;
            RenameDocumentDialogVM.DocumentB.Value = document;
            DialogOptions options = new DialogOptions
            {
                DialogTitle = ResourcesDocumentManagerModule.Change_File_Name,
                AllowResize = true,
                DialogSize = new Size(400, 225)
            };
            // The document view model is shown in RenameFolderDialogView, the same view the folder
            // rename task uses.
            DialogProvider.ShowDialogDefault.ShowDialog<RenameFolderDialogView>(RenameDocumentDialogVM, options);
        }
    }
}
