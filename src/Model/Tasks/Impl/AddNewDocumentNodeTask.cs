/*
 * Prepares and shows the new-folder dialog for a chosen location. Do loads the client identifier,
 * the relative target path, the full current path and the selected node into NewFolderDialogVM,
 * then shows NewFolderDialogView with that view model. The view model is resolved once in the
 * constructor and reused on every call, so values from an earlier call remain until they are
 * overwritten. Exceptions are shown as a warning and not rethrown.
 */
using System;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Base.Services.DialogService.DialogProvider.Factory;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    public class AddNewDocumentNodeTask : IAddNewDocumentNodeTask
    {
        private string tempCurrentPath;

        private ISetupConfigurator configurator;
        public AddNewDocumentNodeTask(ISetupConfigurator configurator)
        {
            // Resolved once per task instance; every Do call writes into this same object.
            NewFolderDialogVM = configurator.Resolve<INewFolderDialogVM>();
            this.configurator = configurator;
        }

        public INewFolderDialogVM NewFolderDialogVM { get; set; }

        public void Do(string uniqueClientIdentifier, string currentPath, DocumentNode documentNode, string relativePathWithoutClientId)
        {
            try
            {
                // All four values are assigned before the dialog is shown; the three bound
                // properties are set through their Value.
                NewFolderDialogVM.UniqueClientIdentifier = uniqueClientIdentifier;
                NewFolderDialogVM.PathToCreateFolderInB.Value = relativePathWithoutClientId;
                NewFolderDialogVM.SelectedDocumentPathB.Value = currentPath;
                NewFolderDialogVM.SelectedDocumentNodeB.Value = documentNode;
                tempCurrentPath = currentPath;

                // A view is resolved and given the view model as DataContext, while
                // ShowDialogDefault.ShowDialog receives the view type and the view model.
                var view = configurator.Resolve<NewFolderDialogView>();
                view.DataContext = NewFolderDialogVM;
                var dialogOptions = new DialogOptions
                {
                    DialogTitle = ResourcesDocumentManagerModule.New_Folder,
                    AllowResize = true,
                };

                ShowDialogDefault.ShowDialog<NewFolderDialogView>(NewFolderDialogVM, dialogOptions);


            }
            catch (Exception exc)
            {
                // Failures are reported with the New_Folder title and swallowed, so Do returns
                // normally whether or not the dialog worked.
                MessageBox.Ok.Show(exc.Message, ResourcesDocumentManagerModule.New_Folder, DialogServiceIconEnum.Warning, useAsync:false);

            }

        }
    }
}
