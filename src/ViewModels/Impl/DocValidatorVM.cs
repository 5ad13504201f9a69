/*
 * Finds documents that a client has registered in the database but whose files are missing under a
 * root folder, and lists them in a dialog for repair. GetInvalidDocumentsListAsync does the scan
 * on a thread-pool task. Do loads the result into DocumentsListB and shows the view modally, and
 * returns true only when the dialog result is true. In the dialog, each row's commands act on
 * SelectedDocumentItemB. They delete the document, move it to another folder node, rename it, or
 * re-point it to a file picked from disk, writing through the document DB facade with the active
 * administrator's id. Do stores the client id that the folder picker uses later.
 */
using log4net;
using Cyvevia.Base.Services;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Interfaces;
using Cyvevia.Bureau.Base.Services.Dialogs.Model;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.ClientModule.Source.Model.Modules.Tabs.DocumentsTab.Model.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    public class DocValidatorVM : ViewModelBase, IDocValidatorVM
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IDocumentDbFacade documentDbFacade;
        private readonly IDocumentFacade documentFacade;
        private IDocumentFolderTreeViewVM documentFolderVM;
        private readonly ISetupConfigurator configurator;
        private int clientId;
        private readonly IAppServices appServices;
        private ICancelable cancellationManager;

        public DocValidatorVM(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
            DeleteFileCommand = configurator.CreateCommand(DeleteFileCommandExecute);
            // Can-execute needs a selected row, and ChangeParentDocumentNode relies on it because
            // it does not check for null itself.
            ChangeParentDocumentNodeCommand = configurator.CreateCommand(ChangeParentDocumentNode, () => SelectedDocumentItemB.Value != null);
            RenameDocument = configurator.CreateCommand(RenameDocumentExecute, RenameDocumentCanExecute);
            OpenFileDialogCommand = configurator.CreateCommand(OpenFileDialogCommandExecute);
            SelectedDocumentItemB = configurator.Create<DocumentModel>();
            DocumentsListB = configurator.CreateCollection<DocumentModel>();
            documentDbFacade = configurator.Resolve<IDocumentDbFacade>();
            documentFacade = configurator.Resolve<IDocumentFacade>();
            appServices = configurator.Resolve<IAppServices>();
            MessageB = configurator.Create<string>();
            // The token from this named registration is passed to Task.Run, so cancelling it stops
            // the scan only if the scan has not yet started.
            cancellationManager = configurator.Resolve<ICancelable>("ClientCancelableNamedRegistrations");
        }

        public IBoundProperty<string> MessageB { get; set; }

        public ICommand DeleteFileCommand { get; set; }

        public ICommand ChangeParentDocumentNodeCommand { get; set; }

        public ICommand RenameDocument { get; set; }

        public ICommand OpenFileDialogCommand { get; set; }

        public IBoundCollection<DocumentModel> DocumentsListB { get; set; }

        public IBoundProperty<DocumentModel> SelectedDocumentItemB { get; set; }

        /// <summary>
        /// Returns false when the list is empty, when an exception is thrown, or when the dialog
        /// closes with any result other than true.
        /// </summary>
        public bool Do(List<Document> invalidDocuments, string rootPath, int clientId)
        {
            try
            {
                this.clientId = clientId;
                // Clearing first keeps repeated calls from adding rows on top of the previous
                // run's rows.
                DocumentsListB.Value.Clear();

                MessageB.Value = ResourcesDocumentManagerModule.These_Files_Were_Not_Found_On_Disk_But_Are_Registered_In_System;

                foreach (var document in invalidDocuments)
                {
                    // Every row shares the view model's own command instances, so a row's buttons
                    // act on the selected item, not on the row they belong to.
                    var documentModelObject = new DocumentModel
                    {
                        DocumentObject = document,
                        DeleteDocumentCommand = DeleteFileCommand,
                        ChangeParentDocumentNodeCommand = ChangeParentDocumentNodeCommand,
                        OpenFileDialogCommand = OpenFileDialogCommand

                    };
                    DocumentsListB.Value.Add(documentModelObject);
                }

                // With no missing documents no dialog is shown and the method falls through to
                // return false.
                if (DocumentsListB.Value.Any())
                {
                    var docValidator = new DocValidatorView { DataContext = this };

                    return ShowDialog(docValidator, () => true, ResourcesDocumentManagerModule.Missing_Documents);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the caller sees false.
                Log.Error(ExceptionHelper.ShowAllExceptionMessages(ex));
            }

            return false;
        }

        /// <summary>
        /// A document counts as missing when the path computed for it is not in the recursive file
        /// list of rootPath.
        /// </summary>
        public Task<List<Document>> GetInvalidDocumentsListAsync(int clientId, string rootPath)
        {
            return Task.Run(() =>
            {
                var invalidDocuments = new List<Document>();

                try
                {
                    using (var db = configurator.Resolve<IBureauDbContext>())
                    {
                        var documentNodes = db.DocumentNodes.Where(x => x.ClientFk == clientId).ToList();
                        // A missing or unreadable rootPath throws here and is caught below, which
                        // yields an empty list.
                        var files = Directory.GetFiles(rootPath, "*.*", SearchOption.AllDirectories);

                        foreach (var node in documentNodes)
                        {
                            var documents = node.Documents.ToList();

                            foreach (var doc in documents)
                            {
                                var documentPath = documentFacade.GetDocumentPath(db, doc);

                                // Matching is exact, case-sensitive string equality on a linear
                                // array search. For example, a computed "C:\Root\A.pdf" does not
                                // match a file on disk listed as "C:\Root\a.pdf", so that document
                                // is reported missing. The cost grows as documents times files.
                                if (!files.Contains(documentPath))
                                    invalidDocuments.Add(doc);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception partway through returns the documents collected up to that
                    // point rather than failing the task.
                    Log.Error(ExceptionHelper.ShowAllExceptionMessages(ex));
                }

                return invalidDocuments;

            }, cancellationManager.CancellationToken);
        }


        /// <summary>
        /// Shows the view at a fixed 650x450, resizable, with OK/Cancel buttons. The nullable
        /// result maps to true only for true, while false and null both give false.
        /// </summary>
        public bool ShowDialog(object view, Func<bool> saveCommunication, string Title)
        {
            var options = new DialogOptions()
            {
                DialogTitle = Title,
                HideOkCancelButtons = false,
                AllowResize = true,
                DialogSize = new Size(650, 450)

            };

            var dialogValue = DialogWorkspace.ShowView(view,
                options,
                () => true,
                null);

            if (dialogValue == true)
                return true;


            return false;
        }


        #region Commands

        /// <summary>
        /// The database record is deleted first and the row removed afterwards, and nothing happens
        /// when no row is selected.
        /// </summary>
        public void DeleteFileCommandExecute()
        {
            if (SelectedDocumentItemB.Value != null)
            {
                documentDbFacade.DeleteDocument(SelectedDocumentItemB.Value.DocumentObject.Id);
                DocumentsListB.Value.Remove(SelectedDocumentItemB.Value);
            }
        }

        /// <summary>
        /// Enabled only while a row is selected.
        /// </summary>
        private void ChangeParentDocumentNode()
        {
            var document = SelectedDocumentItemB.Value.DocumentObject;

            var documentFolderTreeViewV = new DocumentFolderTreeView();
            // Each call builds a fresh folder tree with its buttons hidden, scopes it to the
            // stored client id as a string, and refreshes it before showing.
            documentFolderVM = configurator.Resolve<IDocumentFolderTreeViewVM>();
            documentFolderVM.IsButtonsVisibleB.Value = false;
            documentFolderVM.UniqueClientIdentifierB.Value = clientId.ToString();
            documentFolderVM.Refresh(null);

            documentFolderTreeViewV.DataContext = documentFolderVM;

            var options = new DialogOptions()
            {
                DialogTitle = ResourcesDocumentManagerModule.Select_Folder,
                HideOkCancelButtons = false,
                AllowResize = true,
                DialogSize = new Size(300, 400)

            };

            var communicationResult = DialogWorkspace.ShowView(documentFolderTreeViewV,
                options,
                () => true,
                null);

            // The move happens only on OK with a node chosen. The in-memory document takes the new
            // node id first, and that value is then written to the database.
            if (communicationResult == true && documentFolderVM.CurrentDocumentNodeB.Value != null)
            {
                document.DocumentNodeFk = documentFolderVM.CurrentDocumentNodeB.Value.Id;
                documentDbFacade.UpdateDocument(document.Id, document.DocumentNodeFk, string.Empty, appServices.ActiveAdministratorId.Value, document.ClientFk, document.OperationEndMonth);
            }
        }

        /// <summary>
        /// The file picker starts in the folder where the document was expected. Only the picked
        /// file's name is stored, not its directory.
        /// </summary>
        private void OpenFileDialogCommandExecute()
        {
            if (SelectedDocumentItemB.Value != null &&
                SelectedDocumentItemB.Value.DocumentObject != null)
            {
                var path = documentFacade.GetDocumentPath(SelectedDocumentItemB.Value.DocumentObject);
                var directory = Path.GetDirectoryName(path);
                var openFileDialog = new OpenFileDialog
                {
                    Title = ResourcesDocumentManagerModule.Select_File,
                    ShowReadOnly = false,
                    InitialDirectory = directory
                };

                var dialogResult = openFileDialog.ShowDialog();

                // ShowDialog returns a nullable bool, and only an explicit true counts as
                // confirmation.
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    try
                    {

                        // The database is updated before the in-memory name, so a failure leaves
                        // the model unchanged and shows the error in a message box.
                        documentDbFacade.UpdateDocumentName(SelectedDocumentItemB.Value.DocumentObject.Id, appServices.ActiveAdministratorId.Value, openFileDialog.SafeFileName);
                        SelectedDocumentItemB.Value.DocumentObject.FileName = openFileDialog.SafeFileName;
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        public bool RenameDocumentCanExecute()
        {
            return SelectedDocumentItemB.Value != null;
        }

        public void RenameDocumentExecute()
        {
            // The rename task shows its own dialog, and the in-memory file name is updated only
            // when OK was clicked, taken from the dialog's document.
            var task = configurator.Resolve<IRenameDocumentNameTask>();
            task.Do(SelectedDocumentItemB.Value.DocumentObject.FileName, string.Empty, SelectedDocumentItemB.Value.DocumentObject, appServices.ActiveAdministratorId.Value, true);
            if (task.RenameDocumentDialogVM.OkClicked)
            {
                SelectedDocumentItemB.Value.DocumentObject.FileName = task.RenameDocumentDialogVM.DocumentB.Value.FileName;
            }
        }
        #endregion Commands
    }
}
