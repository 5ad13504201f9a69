/*
 * Drives a dialog that names and creates a new folder under the selected document node. The OK
 * command trims the name and validates it against the node's path, Id and ClientFk. It then asks
 * the document folder facade to create the folder and stores the resulting node in
 * NewDocumentNodeB. The window closes by raising CloseRequest, either after a successful OK or on
 * Cancel, and OkClicked records which one happened. SelectedDocumentNodeB, SelectedDocumentPathB
 * and UniqueClientIdentifier must be set before OK is pressed, because OK reads all three.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Bureau.Base.Services;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    public class NewFolderDialogVM : ViewModelBase, INewFolderDialogVM, DialogProvider.ShowDialogDefault.IOkCancelCommands, DialogProvider.ICanRequestClose
    {
        /// <summary>
        /// Passed to the facade as the first argument when the folder is created; set by the opener
        /// through UniqueClientIdentifier.
        /// </summary>
        private string uniqueClientIdentifier;
        private ISetupConfigurator configurator;
        private Bureau.Data.Services.Documents.IDocumentFolderFacade documentFolderFacade;
        private Bureau.Base.Modules.DocumentModule.Model.Tasks.IValidateFolderOrFileNameTask validateFolderNameTask;

        public NewFolderDialogVM(ISetupConfigurator configurator)
        {
            this.configurator = configurator;

            OkCommand = configurator.CreateCommand(OKCommandExecute, OKCommandCanExecute);
            CancelCommand = configurator.CreateCommand(CancelCommandExecute, CancelCommandCanExecute);

            NewDocumentNodeB = configurator.Create<DocumentNode>();
            SelectedDocumentNodeB = configurator.Create<DocumentNode>();
            SelectedDocumentPathB = configurator.Create<string>();
            SelectedYearFolderForCopyB = configurator.Create<string>();
            PathToCreateFolderInB = configurator.Create<string>();
            FolderNameToCreateB = configurator.Create<string>();
            NameOfYearFolderB = configurator.Create<string>();
            ErrorMessageB = configurator.Create<string>();
            
            AvailableYearFoldersB = configurator.Create<ObservableCollection<string>>();
            AvailableYearFoldersB.Value = new ObservableCollection<string>();

            CopyYearFolderB = configurator.Create<bool>();
            // Turning CopyYearFolderB off clears SelectedYearFolderForCopyB so no stale year
            // choice remains.
            CopyYearFolderB.After = x => AfterSetCopyYearFolder();

            documentFolderFacade = configurator.Resolve<Bureau.Data.Services.Documents.IDocumentFolderFacade>();
            validateFolderNameTask = configurator.Resolve<Bureau.Base.Modules.DocumentModule.Model.Tasks.IValidateFolderOrFileNameTask>();
        }

        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public event EventHandler CloseRequest;
        public Func<bool> CanBeClosed { get; set; }
        public Action PerformOnClose { get; set; }
        public object ReturnedOnClose { get; set; }

        public IBoundProperty<string> ErrorMessageB { get; set; }
        /// <summary>
        /// OK sets this from the creation result and Cancel sets it to false; OK closes the window
        /// only when it is true.
        /// </summary>
        public bool OkClicked { get; set; }
        public IBoundProperty<DocumentNode> NewDocumentNodeB { get; set; }
        public IBoundProperty<DocumentNode> SelectedDocumentNodeB { get; set; }
        public IBoundProperty<string> SelectedDocumentPathB { get; set; }
        public IBoundProperty<string> SelectedYearFolderForCopyB { get; set; }
        public IBoundProperty<string> PathToCreateFolderInB { get; set; }
        public IBoundProperty<string> FolderNameToCreateB { get; set; }
        public IBoundProperty<string> NameOfYearFolderB { get; set; }
        public IBoundProperty<bool> CopyYearFolderB { get; set; }
        public IBoundProperty<ObservableCollection<string>> AvailableYearFoldersB { get; set; }
        public string UniqueClientIdentifier
        {
            get { return uniqueClientIdentifier; }
            set { uniqueClientIdentifier = value; }
        }

        /// <summary>
        /// Returns true when the facade produced a node; errors are reported inside and yield
        /// false.
        /// </summary>
        public bool CreateNewFolderExecute()
        {
            return CreateNewRegularFolder();
        }
        private void AfterSetCopyYearFolder()
        {
            if (!CopyYearFolderB.Value)
                SelectedYearFolderForCopyB.Value = null;
        }
        private void CloseWindow()
        {
            // With no handler attached nothing happens, and the dialog stays open.
            if (this.CloseRequest != null)
                this.CloseRequest(this, new EventArgs());
        }
        private bool OKCommandCanExecute()
        {
            // Disables OK for null, empty or whitespace-only names. For example, "  " trims to
            // length 0 and returns false, while " a " is allowed and is trimmed later in
            // OKCommandExecute.
            if (string.IsNullOrEmpty(FolderNameToCreateB.Value))
                return false;
            if (FolderNameToCreateB.Value.Trim().Length == 0)
                return false;
            return true;
        }
        private bool CancelCommandCanExecute()
        {
            return true;
        }

        private void OKCommandExecute()
        {
            string fullFilePath = string.Empty;
            string filenameWithoutPath = string.Empty;
            // A new result object is resolved for each attempt and passed by ref, so the validator
            // fills its ErrorMessage.
            Bureau.Base.Modules.DocumentModule.Model.Tasks.IValidateFolderOrFileNameResult validateResult = configurator.Resolve<Bureau.Base.Modules.DocumentModule.Model.Tasks.IValidateFolderOrFileNameResult>();
            // The trimmed name is written back to the bound property, so the user sees, and the
            // facade receives, the same name that was validated.
            FolderNameToCreateB.Value = FolderNameToCreateB.Value.Trim();
            
            // Builds the candidate path with a backslash separator; for example, node path
            // Root\Client and name Letters give Root\Client\Letters.
            fullFilePath = SelectedDocumentNodeB.Value.Path + "\\" + FolderNameToCreateB.Value;
            filenameWithoutPath = FolderNameToCreateB.Value;
            bool success = validateFolderNameTask.ValidateFolderName(fullFilePath, filenameWithoutPath, SelectedDocumentNodeB.Value.Id, SelectedDocumentNodeB.Value.ClientFk, ref validateResult);
            if (!success)
                ErrorMessageB.Value = validateResult.ErrorMessage;

            if (success)
            {
                // A successful validation clears any message left by an earlier attempt before the
                // folder is created.
                ErrorMessageB.Value = "";
                OkClicked = CreateNewFolderExecute();
            }
            // After a failed validation or creation the dialog stays open, so the user can change
            // the name.
            if (OkClicked)
                CloseWindow();
        }
        private void CancelCommandExecute()
        {
            // Cancel creates nothing; it only marks the result and closes.
            OkClicked = false;
            CloseWindow();
        }

        private bool CreateNewRegularFolder()
        {
            try
            {
                // The created node, or null, is stored before the check, so it can be read from
                // NewDocumentNodeB afterwards.
                NewDocumentNodeB.Value = documentFolderFacade.CreateNewRegularFolder(UniqueClientIdentifier, SelectedDocumentPathB.Value, FolderNameToCreateB.Value, SelectedDocumentNodeB.Value, true);
                return NewDocumentNodeB.Value != null;
            }
            catch (Exception e)
            {
                // Exceptions from the facade are shown in an error box and reported as false,
                // which keeps the dialog open.
                DialogProvider.MessageBox.Ok.Show(e.Message, ResourcesDocumentManagerModule.Error_Creating_New_Folder, DialogServiceIconEnum.Error);
                return false;
            }
        }
    }
}
