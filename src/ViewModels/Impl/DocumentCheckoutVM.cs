/*
 * Builds a set of documents to check out for the current Client from documents or folders dropped
 * on the panel, then checks them out in one call to ICheckoutFacade. Queued ids are kept in a
 * HashSet, and their file names are kept in PendingCheckoutsListB for display. Drop, Clear and
 * Checkout all change the two together and then call RefreshState. Checkin opens a dialog task,
 * and UndoCheckout reverts one document after confirming with the user. The Client setter recounts
 * the user's checked-out documents, and CanCheckin depends on that count. After each operation the
 * RefreshRequested callback lets the owner reload its views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using log4net;
using Cyvevia.Base.Services;
using Cyvevia.Base.Services.DialogService;
using static Cyvevia.Base.Services.DialogService.DialogProvider.MessageBox;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Properties;
using Cyvevia.Bureau.Base.Services;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.DbFacades;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.DragDrop;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Facades;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;
using Cyvevia.Bureau.Modules.VersionManagerModule.Source.Services.Impl;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    internal class DocumentCheckoutVM:ViewModelBase,IDocumentCheckoutVM, IClientHolder, INotifyPropertyChanged, IDropTarget
    {
        public ICommand CheckoutCmd { get; set; }
        public ICommand CheckinCmd { get; set; }
        public ICommand UndoCheckoutCmd { get; set; }
        public ICommand ClearCmd { get; set; }
        public IBoundGetter<string> PendingCheckoutsCountB { get; set; }
        public Action RefreshRequested { get; set; }
        public IBoundProperty<List<string>> PendingCheckoutsListB { get; set; }
        private readonly ISetupConfigurator setupConfigurator;
        private readonly IAppServices appServices;
        private readonly IDocumentFolderDbFacade documentFolderDbFacade;
        private readonly IDocumentDataFacade documentDataFacade;
        private readonly ICheckoutFacade checkoutFacade;
        /// <summary>
        /// Ids of documents queued for checkout. Every id added here has its file name appended to
        /// PendingCheckoutsListB, and the two are cleared together.
        /// </summary>
        private HashSet<int> documentsPendingCheckout;
        /// <summary>
        /// Used only by CanCheckin. It is recounted from the database in
        /// UpdateCheckedOutDocumentsCount and adjusted locally in Checkout.
        /// </summary>
        private int checkoutedDocumentsCount;
        /// <summary>
        /// Read once in the constructor; it is not updated while this instance lives.
        /// </summary>
        private readonly bool isLoggedAsAdministrator;
        public static ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public DocumentCheckoutVM(ISetupConfigurator setupConfigurator,
                                    IAppServices appServices,
                                    IDocumentFolderDbFacade documentFolderDbFacade,
                                    ICheckoutFacade checkoutFacade)
        {
            // The configurator, the application services, UndoCheckoutCmd and the visibility
            // property are set before the feature check, so they exist even when check-in/check-out
            // is hidden and Client can still be assigned.
            this.setupConfigurator = setupConfigurator;
            this.appServices = appServices;
            UndoCheckoutCmd = setupConfigurator.CreateCommand<Document>(UndoCheckout, CanUndoCheckout);
            CheckInCheckOutVisibleB = setupConfigurator.Create<Visibility>();
            // When the setting hides check-in/check-out, the constructor stops here and every
            // other field, command and bound property stays null. RefreshState checks for null for
            // this reason.
            if (!ClientModuleVersionSettings.ShowCheckInCheckOutDocument)
            {
                CheckInCheckOutVisibleB.Value = Visibility.Collapsed;
                return;
            }
            else
            {
                CheckInCheckOutVisibleB.Value = Visibility.Visible;
            }
            this.documentFolderDbFacade = documentFolderDbFacade;
            documentDataFacade = setupConfigurator.Resolve<IDocumentDataFacade>();
            this.checkoutFacade = checkoutFacade;
            this.checkoutFacade.DocumentDataFacade = documentDataFacade;
            CheckinCmd = setupConfigurator.CreateCommand(Checkin, CanCheckin);
            CheckoutCmd = setupConfigurator.CreateCommand(Checkout, CanCheckout);
            ClearCmd = setupConfigurator.CreateCommand(Clear, CanClear);
            documentsPendingCheckout = new HashSet<int>();
            isLoggedAsAdministrator = GetIsAdmin();
            // The getter reads the set's count lazily, so the shown number changes only when
            // RefreshState refreshes the bindings.
            PendingCheckoutsCountB = setupConfigurator.Create(() => documentsPendingCheckout.Count.ToString());
            PendingCheckoutsListB = setupConfigurator.Create<List<string>>();
            PendingCheckoutsListB.Value = new List<string>();
        }

        /// <summary>
        /// Counts the documents the logged-in user has checked out for the current Client. It is 0
        /// when the user is not an administrator or no Client is set.
        /// </summary>
        public void UpdateCheckedOutDocumentsCount()
        {
            using (IBureauDbContext ctx = setupConfigurator.Resolve<IBureauDbContext>())
            {
                // Checked-out documents are read only from an administrator record, so a
                // non-administrator user always gets 0.
                var queriedAdmin = ctx.Administrators.FirstOrDefault(x=>x.Id == appServices.LoggedInUserId);
                // Example: an administrator with 3 documents checked out for Client id 7 and 2 for
                // other clients gets 3 while Client.Id is 7.
                checkoutedDocumentsCount = queriedAdmin != null && Client != null ? queriedAdmin
                    .CheckedOutDocuments.Count(x => x.ClientFk == Client.Id) : 0;
            }
        }

        private bool GetIsAdmin()
        {
            using (IBureauDbContext ctx = setupConfigurator.Resolve<IBureauDbContext>())
            {
                return ctx.Administrators.Any(x => x.Id == appServices.LoggedInUserId);
            }
        }

        public IBoundProperty<Visibility> CheckInCheckOutVisibleB { get; set; }

        private void Clear()
        {
            documentsPendingCheckout.Clear();
            PendingCheckoutsListB.Value.Clear();
            RefreshState();
        }

        private bool CanClear()
        {
            return documentsPendingCheckout.Any();
        }



        private void UndoCheckout(Document doc)
        {
            // A document checked out by someone else needs an authorization check and an OK/Cancel
            // prompt that names that person. The user's own checkout only needs a Yes/No prompt.
            if (doc.CheckedOutByFk != appServices.LoggedInUserId)
            {
                if (appServices.CheckAuthorization("73FCD451-254D-4B15-802F-37A8257FFD3A"))
                {
                    var nameOfLastCheckedOutBy = doc.AdminCheckedOutBy.AdministratorFullNameNoSignature;
                    var message = string.Format(ResourcesDocumentManagerModule.Do_You_Really_Undo_Checkout,
                        nameOfLastCheckedOutBy);
                    var mesRes = DialogProvider.MessageBox.OkCancel.Show(message,
                        ResourcesDocumentManagerModule.Undo_Checkout_Of_Document,
                        OkCancelDialogResult.OkBtn);
                    if (mesRes == OkCancelDialogResult.CancelBtn)
                        return;
                }
                else
                {
                    DialogProvider.MessageBox.Ok.Show(
                        ResourcesDocumentManagerModule.Not_Authorized_To_Undo_Checkedout_File,
                        ResourcesDocumentManagerModule.Not_Authorized);
                    return;
                }
            }
            else
            {
                if (
                    !DialogProvider.MessageBox.YesNo.UserPressedYes(ResourcesDocumentManagerModule.Undo_Checked_Out_Files_Message,
                                ResourcesDocumentManagerModule.Undo_Checkout_Of_Document)) return;
            }

            // Checked again after the prompts, so nothing is undone when the document is not
            // marked as checked out.
            if (!doc.IsCheckedOut) return;

            switch (checkoutFacade.UndoFileCheckout(doc.Id))
            {
                case CheckoutFacadeResultEnum.Ok:
                    // The count is recounted: the undone checkout may be another administrator's.
                    UpdateCheckedOutDocumentsCount();
                    break;
                case CheckoutFacadeResultEnum.SafeFailure:
                    // Stays empty when the document cannot be loaded, so the warning then shows
                    // only the resource text.
                    string reason = "";
                    var documentById = documentDataFacade.GetDocument(doc.Id);
                    if (documentById != null)
                        reason = string.Format("{0} {1} {2}", doc.Id, documentById.FileName, documentById.DocumentNode.Path);
                    DialogProvider.MessageBox.Ok.Show(
                        ResourcesDocumentManagerModule.Something_Went_Wrong_While_Revising_The_Checkedout_File
                        + reason,
                        ResourcesDocumentManagerModule.Error_During_Checking_Out,icon:DialogServiceIconEnum.Warning);
                    break;
                default:
                    // Any result other than the two handled values throws, and the refresh below
                    // is skipped.
                    throw new ArgumentOutOfRangeException();
            }
            OnRefreshRequested();
        }

        private bool CanUndoCheckout(Document doc)
        {
            if (doc == null) return false;
            if (!doc.IsCheckedOut) return false;
            return true;
        }

        private void Checkout()
        {
            List<int> successfulyCheckedOutDocumentsId;
            List<int> unhandledDocumentsIds;
            List<int> inUseDocumentsIds;
            // The pending set is passed as a list, and the facade fills the three out lists with
            // ids.
            checkoutFacade.CheckoutFiles(documentsPendingCheckout.ToList(),Client,out successfulyCheckedOutDocumentsId,
                out unhandledDocumentsIds,out inUseDocumentsIds);
            // Example: 5 pending ids with one id in each of the three out lists. The count first
            // rises by 5, then the block below takes off the 3 that were not checked out, giving a
            // net gain of 2.
            checkoutedDocumentsCount += documentsPendingCheckout.Count;
            // The queue is emptied before any warning is shown, so ids that failed are not kept
            // for another try.
            documentsPendingCheckout.Clear();
            PendingCheckoutsListB.Value.Clear();
            RefreshState();
            // A warning is shown only when at least one of the three lists has entries, and every
            // listed id is reported in it.
            if (successfulyCheckedOutDocumentsId.Any() || unhandledDocumentsIds.Any() || inUseDocumentsIds.Any())
            {
                checkoutedDocumentsCount -= successfulyCheckedOutDocumentsId.Count + unhandledDocumentsIds.Count + inUseDocumentsIds.Count;
                var errorLog = new StringBuilder();
                foreach (int id in successfulyCheckedOutDocumentsId)
                {
                    var documentById = documentDataFacade.GetDocument(id);
                    if (documentById != null)
                        errorLog.AppendLine(string.Format("{0} {1} {2}", id, documentById.FileName, documentById.DocumentNode.Path));
                }
                foreach (int id in unhandledDocumentsIds)
                {
                    var documentById = documentDataFacade.GetDocument(id);
                    if (documentById != null)
                        errorLog.AppendLine(string.Format(ResourcesDocumentManagerModule.Unhandled, id, documentById.FileName, documentById.DocumentNode.Path));
                }
                // Each in-use id adds a header line, then the file name and folder path when the
                // document can still be loaded.
                foreach (int id in inUseDocumentsIds)
                {
                    errorLog.AppendLine(ResourcesDocumentManagerModule.File_Already_Inuse_By_Another_Application);
                    var documentById = documentDataFacade.GetDocument(id);
                    if (documentById != null)
                        errorLog.AppendLine(documentById.FileName + ", " + documentById.DocumentNode.Path);
                }
                DialogProvider.MessageBox.Ok.Show(
                    ResourcesDocumentManagerModule.Something_Went_Wrong_At_Checkout_Of_The_Following_Files_Can_Not_Checkedout
                    + errorLog,
                    ResourcesDocumentManagerModule.Error_During_Checking_Out,icon:DialogServiceIconEnum.Warning);
            }
            OnRefreshRequested();
        }
        

        private new bool CanCheckout()
        {
            return true;
        }

        private void Checkin()
        {
            // Once Show returns, the count is recounted from the database instead of being
            // adjusted locally.
            setupConfigurator.Resolve<ICheckinDocumentDialogTask>().Show(Client, documentDataFacade);
            UpdateCheckedOutDocumentsCount();
            OnRefreshRequested();
        }

        private void OnRefreshRequested()
        {
            if(RefreshRequested!=null)
                RefreshRequested();
        }

        private bool CanCheckin()
        {
            if (Client == null) return false;
            // Check-in is enabled only for an administrator with a Client set and at least one
            // document checked out for that Client.
            return (isLoggedAsAdministrator && checkoutedDocumentsCount > 0);
        }

        public Person Client
        {
            get { return _client; }
            set
            {
                _client = value;
                // Every assignment, including null, runs a database query. A null Client gives a
                // count of 0.
                UpdateCheckedOutDocumentsCount();
            }
        }
        private Person _client;

        #region DragDrop

        public void DragOver(DropInfo dropInfo)
        {
            // DragOver accepts a single Document, a sequence of Documents or a folder tree item.
            // For any other data it returns without setting an adorner or effects.
            List<Document> DragDropCandidates = new List<Document>();
            Document docCandidate = dropInfo.Data as Document;
            if (docCandidate != null)
                DragDropCandidates.Add(docCandidate);
            IEnumerable<Document> docsCandidates = dropInfo.Data as IEnumerable<Document>;
            if (docsCandidates != null) DragDropCandidates.AddRange(docsCandidates);
            FolderTreeViewItemVM folderSource = dropInfo.Data as FolderTreeViewItemVM;
            if (!DragDropCandidates.Any() && folderSource == null) return;
            dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
            dropInfo.Effects = System.Windows.DragDropEffects.Copy;
        }

        public void Drop(DropInfo dropInfo)
        {
            List<Document> DragDropCandidates = new List<Document>();
            Document docCandidate = dropInfo.Data as Document;
            if (docCandidate != null)
                DragDropCandidates.Add(docCandidate);
            IEnumerable<Document> docsCandidates = dropInfo.Data as IEnumerable<Document>;
            if (docsCandidates != null) DragDropCandidates.AddRange(docsCandidates);

            if (DragDropCandidates.Any())
            {
                foreach (var draggedDocument in DragDropCandidates)
                {
                    if (draggedDocument != null)
                    {
                        // The document is reloaded by id, so its checked-out state and file name
                        // come from the facade and not from the dragged object.
                        Document droppedDocument = documentDataFacade.GetDocument(draggedDocument.Id);
                        // A missing file shows a warning for that file and skips it, while the
                        // other dropped documents are still processed.
                        if (droppedDocument != null && CheckIfPhysicalFileExists(droppedDocument)
                            && !droppedDocument.IsCheckedOut)
                        {
                            // Prevents the same id from being queued twice, which would otherwise
                            // add a second copy of the name to the display list.
                            if (documentsPendingCheckout.All(x => x != draggedDocument.Id))
                            {
                                documentsPendingCheckout.Add(draggedDocument.Id);
                                PendingCheckoutsListB.Value.Add(droppedDocument.FileName);
                            }
                        }
                    }
                }
            }
            else // drag&drop of directory
            {
                var folderSource = dropInfo.Data as FolderTreeViewItemVM;
                if (folderSource != null)
                {
                    // Turns the folder's full path into a path relative to the root by cutting the
                    // root and one separator. Example: root "R" (length 1) and full path "R\A\B"
                    // give "A\B".
                    string path2 = folderSource.FullPathB.Value.
                                   Remove(0, SystemManager.RootFolderPathForDocumentManager.Length + 1);
                    // Client.Id is read directly, so a Client must be set before a folder is
                    // dropped.
                    var droppedDocumentNode = documentFolderDbFacade.GetDocumentNode(Client.Id, path2);
                    if (droppedDocumentNode != null)
                        AddNodeContentToPendingCheckout(droppedDocumentNode.Id);
                }
            }
            RefreshState();
        }

        public void RefreshState()
        {
            // The null checks cover an instance built with check-in/check-out hidden, where these
            // properties are never created.
            if (PendingCheckoutsCountB != null)
                PendingCheckoutsCountB.RefreshAllBindings();
            if (PendingCheckoutsListB != null)
                PendingCheckoutsListB.RefreshAllBindings();
        }

        private bool CheckIfPhysicalFileExists(Document document, bool showMessageDialog = true)
        {
            // The file is expected at the root folder, then the node's path, then the file name.
            var filePath = System.IO.Path.Combine(SystemManager.RootFolderPathForDocumentManager, document.DocumentNode.Path,
                                                  document.FileName);
            if (!System.IO.File.Exists(filePath))
            {
                if (showMessageDialog)
                {
                    string errorMessage = string.Format(ResourcesBureauBase.File_X_Not_Found, document.FileName);
                    DialogProvider.MessageBox.Ok.Show(errorMessage, icon: DialogServiceIconEnum.Warning);
                }
                return false;
            }
            return true;
        }

        private void AddNodeContentToPendingCheckout(int id)
        {
            DocumentNode dnSource = documentDataFacade.GetDocumentNode(id);
            if (dnSource == null) return;
            // Unlike dropped documents, folder contents are filtered only by checked-out state;
            // the physical file is not checked.
            List<Document> draggedDocuments = dnSource.Documents.Where(x => x.IsCheckedOut == false).ToList();

            foreach (var document in draggedDocuments.Where(document => !documentsPendingCheckout.Any(x=>x==document.Id)).ToList())
            {
                documentsPendingCheckout.Add(document.Id);
                PendingCheckoutsListB.Value.Add(document.FileName);
            }

            // Subfolders are visited depth-first through recursion, and ids already queued are
            // skipped at each level.
            var subNodes = documentDataFacade.GetDocumentSubNodes(id).Select(x => x.Id).ToList();
            foreach (var subNode in subNodes)
            {
                AddNodeContentToPendingCheckout(subNode);
            }
        }
        #endregion 
    }
}
