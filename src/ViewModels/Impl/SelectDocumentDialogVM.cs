/*
 * Joins a folder tree and a document list into one dialog for choosing documents. The constructor
 * takes both parts from the container, sets the list to show a preview and not open files, and
 * routes each folder picked in the tree into the list through FolderSelected. Callers set
 * ClientIdB, and optionally AllowMultiSelectB and FileExtensionFilter, then call Refresh. OK and
 * Cancel both end in CloseWindow, which sets ReturnedOnClose according to OkClicked and raises
 * CloseRequest.
 */
using System;
using System.Windows.Input;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Services.TreeView.Model;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    /// <summary>
    /// Dialog showing a client's folder tree beside its document list (read-only). OK closes it with
    /// the selected documents (a List of Document) as ReturnedOnClose; without AllowMultiSelectB exactly
    /// one document must be selected.
    /// </summary>
    public class SelectDocumentDialogVM : ISelectDocumentDialogVM
    {
        public SelectDocumentDialogVM(ISetupConfigurator configurator)
        {
            OkCommand = configurator.CreateCommand(OkCommandExecute, OkCommandCanExecute);
            // Cancel calls CloseWindow directly and leaves OkClicked false, so nothing is
            // returned.
            CancelCommand = configurator.CreateCommand(CloseWindow);
            ClientIdB = configurator.Create<int>();
            AllowMultiSelectB = configurator.Create(false);
            DocumentManagerVMB = configurator.CreateFromContainer<IDocumentManagerVM>();
            // The embedded list shows its preview and has file opening turned off.
            DocumentManagerVMB.Value.ShowPreviewB.Value = true;
            DocumentManagerVMB.Value.OpenFileIsEnabledB.Value = false;
            DocumentFolderTreeViewVMB = configurator.CreateFromContainer<IDocumentFolderTreeViewVM>();
            DocumentFolderTreeViewVMB.Value.TreeViewNodeIsSelectedChanged += FolderSelected;
        }

        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public event EventHandler CloseRequest;
        public Func<bool> CanBeClosed { get; set; }
        public Action PerformOnClose { get; set; }
        public object ReturnedOnClose { get; set; }
        public bool OkClicked { get; set; }

        public IBoundProperty<int> ClientIdB { get; set; }
        public IBoundProperty<IDocumentManagerVM> DocumentManagerVMB { get; set; }
        public IBoundProperty<IDocumentFolderTreeViewVM> DocumentFolderTreeViewVMB { get; set; }
        public IBoundProperty<bool> AllowMultiSelectB { get; set; }

        public string FileExtensionFilter
        {
            get { return DocumentManagerVMB.Value.FileExtensionFilter; }
            set { DocumentManagerVMB.Value.FileExtensionFilter = value; }
        }

        /// <summary>
        /// Loads the client's tree; selecting its top folder fills the document list.
        /// </summary>
        public void Refresh()
        {
            // Both parts get the client id as text before the tree's Refresh loads it.
            DocumentManagerVMB.Value.UniqueClientIdentifierB.Value = ClientIdB.Value.ToString();
            DocumentFolderTreeViewVMB.Value.UniqueClientIdentifierB.Value = ClientIdB.Value.ToString();
            DocumentFolderTreeViewVMB.Value.Refresh();
        }

        /// <summary>
        /// Sets ReturnedOnClose (the selection after OK, else null) and asks the window to close.
        /// </summary>
        public void CloseWindow()
        {
            ReturnedOnClose = OkClicked ? DocumentManagerVMB.Value.GetSelectedDocuments() : null;
            CloseRequest?.Invoke(this, EventArgs.Empty);
        }

        private void FolderSelected(object sender, TreeViewIsSelectedEventArg e)
        {
            // The path and node are set before Refresh, so the list loads the folder just picked.
            DocumentManagerVMB.Value.FolderNodePathB.Value = e.FolderPath;
            DocumentManagerVMB.Value.DocumentNodeObjectB.Value = e.DocumentNodeObj;
            DocumentManagerVMB.Value.Refresh();
        }

        private bool OkCommandCanExecute()
        {
            var count = DocumentManagerVMB.Value.GetSelectedDocuments().Count;
            // E.g. 0 selected disables OK, 1 enables it, and 3 enable it only when
            // AllowMultiSelectB is true.
            return count == 1 || (count > 1 && AllowMultiSelectB.Value);
        }

        private void OkCommandExecute()
        {
            // Set before CloseWindow, which reads it to decide whether to return the selection.
            OkClicked = true;
            CloseWindow();
        }
    }
}
