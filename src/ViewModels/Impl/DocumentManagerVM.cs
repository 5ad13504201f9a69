/*
 * Shows and manages one client's documents. Refresh reloads the client's document nodes in a new
 * database context and lists the documents of the current node, or, in flat mode, of that node and
 * every node below it. A background task then fills in file dates and checkout text for each
 * document. Commands for adding, creating, opening, renaming, copying, cutting, pasting, deleting,
 * restoring, saving and mailing documents share the same state: DocumentNodeObjectB and
 * FolderNodePathB name the target folder, UniqueClientIdentifierB names the client, and
 * GetSelectedDocuments merges SelectedDocuments with SelectedDocumentB. Most commands that change
 * documents first check IsAuthorizedToAdministrateDocumentsB, hand the work to a task resolved
 * from the configurator, and then call Refresh and raise DocumentsChanged. Drag and drop, a list
 * of mail attachments and a validation warning use the same selection and refresh path, and
 * preview mode disables most commands.
 */
namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;

using DevExpress.Xpf.Grid;
using log4net;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Commands;
using Cyvevia.Bureau.Base.Interfaces;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks;
using Cyvevia.Bureau.Base.Modules.DocumentModule.ViewModels;
using Cyvevia.Bureau.Base.NjControls.Buttons.IconButtons;
using Cyvevia.Bureau.Base.Services;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.Outlook.Model;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Constants;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Enums;
using Cyvevia.Bureau.Data.Helpers;
using Cyvevia.Bureau.Data.Services.DbFacades;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Data.Services.Documents;
using static Cyvevia.Bureau.Data.Services.SystemManager;
using Cyvevia.Bureau.Data.Tasks.Documents;
using Cyvevia.Bureau.DragDrop;
using Cyvevia.Bureau.DragDrop.Utilities;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Model.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Views;
using Cyvevia.Base.Services;
using Cyvevia.Base.Services.DialogService;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using WK.Analytics;
using TaskManager = Cyvevia.Bureau.Data.Helpers.AsyncHelper;
using Clipboard = System.Windows.Clipboard;
using DataFormats = System.Windows.DataFormats;
using Application = System.Windows.Application;
using DragDropEffects = System.Windows.DragDropEffects;
using Keyboard = System.Windows.Input.Keyboard;
using ListSortDirection = System.ComponentModel.ListSortDirection;
using MessageBox = System.Windows.MessageBox;
using Size = System.Windows.Size;
using System.Windows.Input;
using F = Cyvevia.Bureau.Base.Properties.ResourcesBureauBase;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

/// <summary>
/// Acts as the view model, a drop target and a drag source for the document list. The constructor
/// creates every command and bound property once, so a property read before construction ends may
/// still be null.
/// </summary>
public class DocumentManagerVM : ViewModelBase, IDocumentManagerVM, IClientHolder, IDropTarget, IDragSource
{
    #region Fields

    /// <summary>
    /// Logger
    /// </summary>
    public static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private readonly IAppServices appServices;
    private readonly ISetupConfigurator configurator;
    /// <summary>
    /// Turns Document records into file paths and backup paths on disk. Most existence checks and
    /// the restore, save and drag paths go through it.
    /// </summary>
    private readonly IDocumentFacade documentFacade;
    /// <summary>
    /// Loads a document together with its communication, agreement and signature links, which
    /// DeleteDocumentExecute inspects before it deletes anything.
    /// </summary>
    private readonly IDocumentDataFacade documentDataFacade;
    /// <summary>
    /// Opens documents, imports dropped or pasted files into a node, and answers the node check
    /// that makes add, create, paste and plain file drops return early.
    /// </summary>
    private readonly IDocumentManagerHelper documentManagerHelper;
    /// <summary>
    /// Builds the Document entity that is stored for a newly created Word or Excel file, together
    /// with its node id, administrator and client id.
    /// </summary>
    private readonly IGetNewDocumentObjectTask newDocumentObjectTask;

    /// <summary>
    /// Holds the most recent new-document dialog view model. The Word and Excel creation paths both
    /// replace it with a freshly resolved instance.
    /// </summary>
    private INewDocumentVM newWordDocumentVM;
    private IDocumentFolderFacade documentFolderFacade;
    /// <summary>
    /// Keeps mail item wrappers referenced until each one raises WrapperExecuted, when
    /// RemoveWrapperFromListAndStopSubscribing takes it out again.
    /// </summary>
    private List<WrappedOutllookMailItem> wrapperList = new ();
    
    /// <summary>
    /// Identifies Nj files and supplies the system command that starts the Nj document program.
    /// </summary>
    private INjFileService njFileService;
    /// <summary>
    /// Writes and removes metadata in Nj file copies that are saved outside the archive.
    /// </summary>
    private IGetNjFileMetaData getNjFileMetaData;
    /// <summary>
    /// Supplies the cancellation token handed to the background fill in FillDocumentsInfo. It is
    /// resolved through a named registration rather than the default one.
    /// </summary>
    private ICancelable cancellationManager;

    /// <summary>
    /// Holds the documents queued as mail attachments. Each change to it is followed by updating
    /// NumberOfDocumentsToSendEmailB, which the view shows as a count.
    /// </summary>
    private ObservableCollection<Document> selectedDocumentsToSendEmail;
    /// <summary>
    /// Holds the grid's multi-selection. GetSelectedDocuments adds the focused SelectedDocumentB to
    /// it, so commands never read this field alone.
    /// </summary>
    private ObservableCollection<Document> selectedDocuments;
    /// <summary>
    /// Holds the invalid documents from the latest validation run. The validation dialog and the
    /// warning button both read this one list.
    /// </summary>
    private List<Document> invalidDocumentsList;

    /// <summary>
    /// Occurs when [refresh folders].
    /// </summary>
    public event EventHandler<EventArgs> RefreshFolders;
    /// <summary>
    /// Raised through RaiseDocumentsChanged after an add, create, copy, delete, paste or import has
    /// changed the stored documents.
    /// </summary>
    public event EventHandler<EventArgs> DocumentsChanged;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentManagerVM"/> class.
    /// </summary>
    /// <param name="configurator">The configurator.</param>
    /// <param name="appServices">The IAppServices</param>
    public DocumentManagerVM(ISetupConfigurator configurator, 
                             IAppServices       appServices)
    {
        // Only these two services are injected. Every other service below is resolved from the
        // configurator, so each instance gets whatever the container registers at that time.
        this.configurator  = configurator;
        this.appServices   = appServices;

        documentManagerHelper = this.configurator.Resolve<IDocumentManagerHelper>();
        documentDataFacade = this.configurator.Resolve<IDocumentDataFacade>();

        documentFacade       = configurator.Resolve<IDocumentFacade>();
        documentFolderFacade = configurator.Resolve<IDocumentFolderFacade>();
        njFileService        = configurator.Resolve<INjFileService>();
        getNjFileMetaData    = configurator.Resolve<IGetNjFileMetaData>();

        // The editing buttons start visible. AfterCanChange collapses them when preview mode is
        // switched on.
        ShowButtonsVisibleB = configurator.Create(Visibility.Visible);

        CreateDigitalSignatureCommand =
            configurator.CreateCommand<Document>(CreateDigitalSignature);

        // Commands without a CanExecute delegate are always enabled. Those typed with
        // DocumentManagerVM take a view model parameter, and several handlers read CutDocuments,
        // the attachment list or Refresh from that instance rather than from this one.
        AddNewNjDocument = configurator.CreateCommand(AddNewNjDocumentExecute);
        AddSingleDocument = configurator.CreateCommand(AddDocumentExecute);
        AddNewWordDocument = configurator.CreateCommand(AddNewWordDocumentCommandExecute);
        AddNewExcelDocument = configurator.CreateCommand(AddNewExceldDocumentCommandExecute);
        DeleteDocument = configurator.CreateCommand<DocumentManagerVM>(DeleteDocumentExecute, DeleteDocumentCanExecute);
        OpenDocument = configurator.CreateCommand(OpenDocumentExecute, OpenDocumentCanExecute);
        SaveLocalCopyOfDocument = configurator.CreateCommand(SaveLocalCopyOfDocumentExecute, SaveLocalCopyOfDocumentCanExecute);
        SendDocumentByMailCommand = configurator.CreateCommand(SendDocumentByMailExecute, SendDocumentByMailCanExecute);
        RenameDocument = configurator.CreateCommand(RenameDocumentExecute, RenameDocumentCanExecute);
        CopyDocumentToSameFolder = configurator.CreateCommand<DocumentManagerVM>(CopyDocumentToSameFolderExecute, CopyDocumentCanExecute);
        RestoreDocument = configurator.CreateCommand(RestoreDocumentExecute, RestoreDocumentCanExecute);
        CutDocumentCommand = configurator.CreateCommand<DocumentManagerVM>(CutDocumentExecute, CutDocumentCanExecute);
        CopyDocumentToClipboardCommand = configurator.CreateCommand<DocumentManagerVM>(CopyToDocumentClipboardExecute, CopyToDocumentClipboardCanExecute);
        PasteDocumentCommand = configurator.CreateCommand<DocumentManagerVM>(PasteDocumentExecute, PasteDocumentCanExecute);
        GetNjFilesCommand = configurator.CreateCommand(GetNjFilesCommandExecute);
        SendManyDocumentsByMailCommand = configurator.CreateCommand(SendManyDocumentsByMail, SendManyDocumentsByMailCanExecute);
        AddToSendEmailCommand = configurator.CreateCommand(AddDocumentToSendEmailCommandExecute, AddDocumentToSendEmailCanExecute);
        ClearAttachedDocumentsToEmailCommand = configurator.CreateCommand<DocumentManagerVM>(ClearAttachedDocuments, ClearAttachedDocumentsCanExecute);
        SwapListView = configurator.CreateCommand(SwapListViewCommandExecute);
        ShowValidationDialog = configurator.CreateCommand(ShowValidationDialogCommandExecute);

        // The bound values start empty. Refresh fills CurrentDocumentsInfoListB once a node and
        // client id are set.
        CurrentFolderFileInfoListB = configurator.Create<ObservableCollection<FileInfo>>();
        CurrentDocumentsInfoListB = configurator.Create<ObservableCollection<Document>>();
        DocumentNodeObjectB = configurator.Create<DocumentNode>();
        // CutDocuments is a plain list, not a bound property. A cut fills it, and a clipboard copy
        // or a paste empties it again.
        CutDocuments = new List<Document>();
        SelectedDocumentB = configurator.Create<Document>();
        selectedFolderInfoB = configurator.Create<IFolderTreeViewItemVM>();
        SelectedFileInfoB = configurator.Create<FileInfo>();
        newDocumentObjectTask = this.configurator.Resolve<IGetNewDocumentObjectTask>();
        FolderNodePathB = configurator.Create<string>();
        UniqueClientIdentifierB = configurator.Create<string>();
        TempExcelFileForImagePathB = configurator.Create<string>();
        TempWordFileForImagePathB = configurator.Create<string>();
        IsButtonAttachManyDocsVisibleB = configurator.Create<bool>();
        IsButtonNjDokProgramVisibleB = configurator.Create(Visibility.Collapsed);

        // The button that starts the Torrorix document program is shown only for Swedish or
        // Norwegian cultures, which matches the cultures AddNewNjDocumentExecute supports.
        if (ThreadCurrentCulturesHelper.IsSweden || ThreadCurrentCulturesHelper.IsNorway)
        {
            IsButtonNjDokProgramVisibleB.Value = Visibility.Visible;
        }
        FileExtensionB    = configurator.Create<string>();
        SsnB              = configurator.Create<string>();
        ClientNrB         = configurator.Create<int>();
        EndMonthB         = configurator.Create<int>();

        SelectedDocumentsToSendEmail = new ObservableCollection<Document>();
        SelectedDocuments = new ObservableCollection<Document>();

        // Checked by CheckIfAdminIsAuthToAdministrateDocuments before each command that changes
        // documents. While it is false those commands show a not-authorized warning and do
        // nothing.
        IsAuthorizedToAdministrateDocumentsB  = configurator.Create<bool>();

        // Creates two empty temporary files, one .doc and one .xls, and stores their paths in the
        // two temp path properties.
        SetImagesForOfficeApps();

        // The checkout view model calls back into Refresh when it needs the list reloaded, for
        // example after a check-in or check-out.
        DocumentCheckoutVMB = configurator.CreateFromContainer<IDocumentCheckoutVM>();
        DocumentCheckoutVMB.Value.RefreshRequested = Refresh;

        ShowContextMenuVisibleB = configurator.Create(Visibility.Visible);
        ShowPreviewB = configurator.Create(false);
        // AfterCanChange acts only when preview becomes true. Switching preview off leaves the
        // hidden controls as they are.
        ShowPreviewB.After = _ => AfterCanChange();

        // An empty filter makes GetFilesInDirectory list documents of every extension.
        FileExtensionFilter = default(string);
        NumberOfDocumentsToSendEmailB = configurator.Create<int>();

        ShowFlatListCheckedB = configurator.Create(false);
        // Flipping flat mode reloads the list with the new set of nodes.
        ShowFlatListCheckedB.After = _ => Refresh();

        DocumentListSearchStringB = configurator.Create<string>();
        // Typing the first character into an empty search box turns flat mode on, so the search
        // covers every subfolder. For example, an old value of "" and a new value of "a" switch it
        // on. Later edits, and clearing the box, leave the mode as it is.
        DocumentListSearchStringB.After = oldValue =>
        {
            if (!string.IsNullOrEmpty(DocumentListSearchStringB.Value) && string.IsNullOrEmpty(oldValue))
            {
                ShowFlatListCheckedB.Value = true;
            }
        };
        // Opening is allowed by default. OpenDocumentExecute returns without doing anything while
        // this is false.
        OpenFileIsEnabledB = configurator.Create(true);
        IsPathColumnVisibleB = configurator.Create(true);

        invalidDocumentsList = new List<Document>();
        IsButtonValidationFailedVisibleB = configurator.Create(Visibility.Collapsed);
        ButtonValidationFailedToolTipB = configurator.Create<string>();
        DocValidatorVMB = configurator.Create<IDocValidatorVM>();
        // This named registration supplies the token passed to the background loop in
        // FillDocumentsInfo.
        cancellationManager = configurator.Resolve<ICancelable>("ClientCancelableNamedRegistrations");
    }

    public IBoundProperty<bool> IsPathColumnVisibleB { get; set; }

    public IBoundProperty<bool> OpenFileIsEnabledB { get; set; }

    public IBoundProperty<Visibility> ShowContextMenuVisibleB { get; set; }

    public IBoundProperty<bool> ShowPreviewB { get; set; }


    public ICommand CreateDigitalSignatureCommand { get; set; }

    #region ICommands

    public ICommand AddNewWordDocumentFromStandardLetterCommand { get; set; }
    public ICommand AddNewNjDocument { get; set; }
    public ICommand AddSingleDocument { get; set; }
    public ICommand AddNewWordDocument { get; set; }
    public ICommand AddNewExcelDocument { get; set; }
    public ICommand DeleteDocument { get; set; }
    public ICommand OpenDocument { get; set; }
    public ICommand SaveLocalCopyOfDocument { get; set; }
    public ICommand SendDocumentByMailCommand { get; set; }
    public ICommand RenameDocument { get; set; }
    public ICommand CopyDocumentToSameFolder { get; set; }
    public ICommand RestoreDocument { get; set; }
    public ICommand CutDocumentCommand { get; set; }
    public ICommand CopyDocumentToClipboardCommand { get; set; }
    public ICommand PasteDocumentCommand { get; set; }
    public ICommand GetNjFilesCommand { get; set; }
    public ICommand SendManyDocumentsByMailCommand { get; set; }
    public ICommand AddToSendEmailCommand { get; set; }
    public ICommand ClearAttachedDocumentsToEmailCommand { get; set; }
    public ICommand SwapListView { get; set; }
    public ICommand ShowValidationDialog { get; set; }

    #endregion

    public IBoundProperty<string> FileExtensionB { get; set; }
    public IBoundProperty<string> SsnB { get; set; }
    public IBoundProperty<int> ClientNrB { get; set; }
    public IBoundProperty<int> EndMonthB { get; set; }

    public string FileExtensionFilter { get; set; }
    public IBoundProperty<bool> ShowContentRecursiveB { get; set; }
    public IBoundProperty<bool> IsAuthorizedToAdministrateDocumentsB { get; set; }

    public IBoundProperty<ObservableCollection<FileInfo>> CurrentFolderFileInfoListB { get; set; }

    /// <summary>
    /// Gets or sets the current documents info list.
    /// </summary>
    /// <value>
    /// The current documents info list.
    /// </value>
    public IBoundProperty<ObservableCollection<Document>> CurrentDocumentsInfoListB { get; set; }
    public IBoundProperty<DocumentNode> DocumentNodeObjectB { get; set; }

    /// <summary>
    /// The setter raises a change notification only when the whole collection is replaced. Adding
    /// or removing items goes through the collection's own notifications.
    /// </summary>
    public ObservableCollection<Document> SelectedDocumentsToSendEmail
    {
        get { return selectedDocumentsToSendEmail; }
        set
        {
            selectedDocumentsToSendEmail = value;
            RaisePropertyChanged(() => SelectedDocumentsToSendEmail);
        }
    }

    public ObservableCollection<Document> SelectedDocuments
    {
        get { return selectedDocuments; }
        set
        {
            selectedDocuments = value;
            RaisePropertyChanged(() => SelectedDocuments);
        }
    }

    /// <summary>
    /// The focused document. Open, rename and restore act on this one only, while multi-document
    /// commands merge it into the selection.
    /// </summary>
    public IBoundProperty<Document> SelectedDocumentB { get; set; }

    public List<Document> CutDocuments { get; set; }
    public IBoundProperty<IFolderTreeViewItemVM> selectedFolderInfoB { get; set; }
    public IBoundProperty<IDocumentCheckoutVM> DocumentCheckoutVMB { get; set; }
    public IBoundProperty<FileInfo> SelectedFileInfoB { get; set; }
    public IBoundProperty<int> NumberOfDocumentsToSendEmailB { get; set; }

    /// <summary>
    /// Gets or sets the path to current folder.
    /// </summary>
    /// <value>
    /// The folder node path.
    /// </value>
    public IBoundProperty<string> FolderNodePathB { get; set; }

    /// <summary>
    /// Gets or sets the unique client id,
    /// note that this is the old clientNr.
    /// </summary>
    /// <value>The unique client identifier.</value>
    public IBoundProperty<string> UniqueClientIdentifierB { get; set; }

    /// <summary>
    /// Gets or sets the client email address.
    /// </summary>
    /// <value>The client email address.</value>
    public string ClientEmailAddress { get; set; }

    /// <summary>
    /// Path of the empty .xls file made by GetImageForExcel. It stays empty if creating that file
    /// failed.
    /// </summary>
    public IBoundProperty<string> TempExcelFileForImagePathB { get; set; }

    public IBoundProperty<string> TempWordFileForImagePathB { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether is button attach many docs visible.
    /// </summary>
    /// <value>
    /// <c>true</c> if is button attach many docs visible; otherwise, <c>false</c>.
    /// </value>
    public IBoundProperty<bool> IsButtonAttachManyDocsVisibleB { get; set; }

    /// <summary>
    /// True lists the documents of the current node and every node below it. False lists only the
    /// current node.
    /// </summary>
    public IBoundProperty<bool> ShowFlatListCheckedB { get; set; }

    public IBoundProperty<string> ButtonValidationFailedToolTipB { get; set; }

    public IBoundProperty<Visibility> IsButtonValidationFailedVisibleB { get; set; }
    public IBoundProperty<string> DocumentListSearchStringB { get; set; }
    public IBoundProperty<Visibility> IsButtonNjDokProgramVisibleB { get; set; }
    public IBoundProperty<Visibility> ShowButtonsVisibleB { get; set; }
    /// <summary>
    /// Passed to every list-view setting call, so each list type keeps its own stored sort order.
    /// </summary>
    public ListViewTypeEnum ListViewType { get; set; }

    /// <summary>
    /// Stores the sort order per administrator and list type as "Field,Direction". For example,
    /// "FileName,Ascending" reads back as one ascending sort on the FileName column.
    /// </summary>
    public IList<GridSortInfo> FlatDocumentListGridSortInfo
    {
        get
        {
            string[] last = null;
            var res = appServices.GetListViewSetting(appServices.ActiveAdministratorId, ListViewSettingKeys.LastUsedDocumentOrder, ListViewType);
            if (res != null)
            {
                last = res.Split(',');
            }

            // Only a value with exactly two non-empty parts is used. "UpdatedOn,Up" fails the enum
            // parse and falls through to the default below.
            if (last != null && last.Length == 2 && !last.Any(string.IsNullOrEmpty))
            {
                if (Enum.TryParse(last[1], out ListSortDirection direction))
                {
                    return new[]
                        {
                            new GridSortInfo(last[0], direction)
                        }.ToList();
                }
            }

            // A missing or unreadable value is overwritten with the FileName ascending default, so
            // the next read finds a valid entry.
            appServices.SetListViewSetting(appServices.ActiveAdministratorId, ListViewSettingKeys.LastUsedDocumentOrder, $"{"FileName"},{ListSortDirection.Ascending}", ListViewType);
            return new[]
                {
                    new GridSortInfo("FileName", ListSortDirection.Ascending)
                }.ToList();
        }
        set
        {
            // Only the first sort column is stored. A null or empty list, or a null first entry,
            // leaves the stored value unchanged.
            if (value != null && value.Count > 0 && value[0] != null)
            {
                appServices.SetListViewSetting(appServices.ActiveAdministratorId, ListViewSettingKeys.LastUsedDocumentOrder, $"{value[0].FieldName},{value[0].SortOrder}", ListViewType);
            }
        }
    }

    /// <summary>
    /// Setting the client also recomputes ClientEmailAddress and passes the client on to the
    /// checkout view model when that view model exists.
    /// </summary>
    public Person Client
    {
        get
        {
            return client;
        }

        set
        {
            client = value;

            ClientEmailAddress = GetClientEmailAddress();

            if (DocumentCheckoutVMB.Value != null)
            {
                DocumentCheckoutVMB.Value.Client = client;
            }
        }
    }

    /// <summary>
    /// Returns the first non-empty address in the order Email, Email2, EmailInvoice. With no
    /// client, or with all three empty, it returns an empty string, which keeps the mail commands
    /// disabled.
    /// </summary>
    private string GetClientEmailAddress()
    {
        if (Client != null)
        {
            if (!string.IsNullOrEmpty(Client.Email))
            {
                return Client.Email;
            }

            if (!string.IsNullOrEmpty(Client.Email2))
            {
                return Client.Email2;
            }

            if (!string.IsNullOrEmpty(Client.EmailInvoice))
            {
                return Client.EmailInvoice;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Rebuilds CurrentDocumentsInfoListB from the database. Without a current node it does nothing
    /// at all. When the client is missing or has no nodes, the list is left unchanged but the
    /// checkout state is still refreshed.
    /// </summary>
    public void Refresh()
    {
        if (DocumentNodeObjectB.Value == null)
        {
            return;
        }

        using var dataContext = configurator.Resolve<IBureauDbContext>();
        
        // UniqueClientIdentifierB holds the client id as text. Convert.ToInt32 gives 0 for null
        // and throws on text that is not a number.
        var clientid = Convert.ToInt32(UniqueClientIdentifierB.Value);

        // Include loads the client's nodes and each node's documents in the same query as the
        // client.
        var client =
            dataContext.People.Include(x => x.DocumentNodes).Include("DocumentNodes.Documents").Where(x => x.Id == clientid)
                .SingleOrDefault();

        if (client != null && client.DocumentNodes.Any())
        {
            IList<Document> documents;
            if (!ShowFlatListCheckedB.Value)
            {
              // Single throws when the current node's id is not among this client's nodes.
              var documentNode = client.DocumentNodes.Where(d => d.Id == DocumentNodeObjectB.Value.Id).Single();
              documents = GetFilesInDirectory(documentNode);
            }
            else
            {
                // In flat mode the node set is the current node and every node below it; a sibling
                // whose name only begins with the current one (2024 Moms beside 2024) is left out.
                var documentNodes = client.DocumentNodes.Where(d => d.Path == DocumentNodeObjectB.Value.Path || d.Path.StartsWith(DocumentNodeObjectB.Value.Path + Path.DirectorySeparatorChar)).ToList();
                documents = GetFilesInNodes(documentNodes);
            }

            // GetFilesInDirectory returns null after showing an error, and that null becomes an
            // empty list here.
            CurrentDocumentsInfoListB.Value = documents != null ? new ObservableCollection<Document>(documents) : new ObservableCollection<Document>();
            CurrentDocumentsInfoListB.RefreshAllBindings();
            // SelectedDocuments is announced again so that bindings re-read the selection after
            // the list has been replaced.
            RaisePropertyChanged(() => SelectedDocuments);
        }

        // Runs whenever a current node exists, including when the client had no nodes.
        DocumentCheckoutVMB.Value.RefreshState();
    }

    private void AddDocumentExecute()
    {
        // Order matters: the authorization warning comes first, then the node check from
        // documentManagerHelper, which returns silently.
        if (!CheckIfAdminIsAuthToAdministrateDocuments())
        {
            return;
        }

        if (documentManagerHelper.IsPenneoNodeOrSubNode(DocumentNodeObjectB.Value))
        {
            return;
        }

        var clientId = Convert.ToInt32(UniqueClientIdentifierB.Value);

        var task = configurator.Resolve<IAddExistingFilesTask>();
        // The task reports through changedDocumentNode which node received the files. A false
        // result leaves the list and the node untouched.
        var result = task.Do(DocumentNodeObjectB.Value, FolderNodePathB.Value, appServices.ActiveAdministratorId.Value, clientId, out DocumentNode changedDocumentNode);

        if (result)
        {
            // The view switches to the receiving node only when it differs from the current one
            // and a RefreshFolders handler is attached. That handler is then told to reload the
            // folder tree.
            if (RefreshFolders != null && DocumentNodeObjectB.Value.Id != changedDocumentNode.Id)
            {
                DocumentNodeObjectB.Value = changedDocumentNode;
                RefreshFolders(this, new EventArgs());
            }

            Refresh();
            RaiseDocumentsChanged();
        }
    }

    private void AddNewWordDocumentCommandExecute()
    {
        if (!CheckIfAdminIsAuthToAdministrateDocuments())
        {
            return;
        }

        if (documentManagerHelper.IsPenneoNodeOrSubNode(DocumentNodeObjectB.Value))
        {
            return;
        }

        // A new Word file needs a folder path. Without one, a warning asks the user to select a
        // folder first.
        if (FolderNodePathB.Value != null)
        {
            AddNewWordDocumentDialog();
        }
        else
        {
            DialogProvider.MessageBox.Ok.Show(
                string.Format(ResourcesDocumentManagerModule.Select_Folder),
                ResourcesDocumentManagerModule.Create_New_Document, DialogServiceIconEnum.Warning);
        }
    }

    private void AddFilereferenceToCurrentClientInDb(string fileName)
    {
        // Stores a Document record for a newly created file in the current node, owned by the
        // active administrator and tied to the current client.
        var documentFacade = configurator.Resolve<IDocumentDbFacade>();
        var clientId = Convert.ToInt32(UniqueClientIdentifierB.Value);
        documentFacade.AddNewDocument(newDocumentObjectTask.Do(fileName, DocumentNodeObjectB.Value.Id, appServices.ActiveAdministratorId.Value, string.Empty,
                                                               null, clientId));
    }

    /// <summary>
    /// Opens the WordFile.
    /// </summary>
    private void AddNewWordDocumentDialog()
    {
        //Init NewDocumentVm
        newWordDocumentVM = configurator.Resolve<INewDocumentVM>();
        // The dialog gets the node's path without the client id, and the Word extension from
        // MSOfficeHelper.
        newWordDocumentVM.CreateDocumentInFolderB.Value = DocumentNodeObjectB.Value.RelativePathWithoutClientId;
        newWordDocumentVM.FileExtensionB.Value = MSOfficeHelper.GetOfficeExtension(OfficeDocumentTypeEnum.Word);

        var addNewWordDocumentDialogTask = configurator.Resolve<IAddNewWordDocumentTask>();

        var fileWithFullPath = addNewWordDocumentDialogTask.Do(newWordDocumentVM, FolderNodePathB.Value);

        // An empty result means no file was created, so no record is stored and the list is not
        // reloaded.
        if (string.IsNullOrEmpty(fileWithFullPath))
        {
            return;
        }

        // The database record is added only after the task has returned a path. Refresh then shows
        // the new document.
        AddFilereferenceToCurrentClientInDb(fileWithFullPath);
        Refresh();
        RaiseDocumentsChanged();
    }

    /// <summary>
    /// Opens the ExcelFile.
    /// </summary>
    private void AddNewExceldDocumentCommandExecute()
    {
        // Follows the Word flow, but it checks the current node's own Path rather than
        // FolderNodePathB. The stored name is read back from the task after it succeeds.
        if (!CheckIfAdminIsAuthToAdministrateDocuments())
        {
            return;
        }

        if (DocumentNodeObjectB != null)
        {
            if (documentManagerHelper.IsPenneoNodeOrSubNode(DocumentNodeObjectB.Value))
            {
                return;
            }

            if (DocumentNodeObjectB.Value.Path != null)
            {
                var task = configurator.Resolve<IAddNewExcelDocumentTask>();

                newWordDocumentVM = configurator.Resolve<INewDocumentVM>();
                newWordDocumentVM.FileExtensionB.Value = MSOfficeHelper.GetOfficeExtension(OfficeDocumentTypeEnum.Excel);

                // The task gets the node's full Path plus the dialog view model. It returns false
                // when nothing was created, and the method then stops.
                var result = task.Do(DocumentNodeObjectB.Value.Path, newWordDocumentVM, DocumentNodeObjectB.Value.RelativePathWithoutClientId);

                if (!result)
                {
                    return;
                }

                // Unlike the Word flow, the stored name comes from the task's
                // FileNameWithExtensionB rather than from a full path.
                var fileName = task.FileNameWithExtensionB.Value;
                var documentFacade = configurator.Resolve<IDocumentDbFacade>();
                var clientId = Convert.ToInt32(UniqueClientIdentifierB.Value);
                documentFacade.AddNewDocument(newDocumentObjectTask.Do(fileName, DocumentNodeObjectB.Value.Id, appServices.ActiveAdministratorId.Value, string.Empty,
                                                                       null, clientId));
                Refresh();
                RaiseDocumentsChanged();
            }
            else
            {
                DialogProvider.MessageBox.Ok.Show(
                    string.Format(ResourcesDocumentManagerModule.Select_Folder),
                    ResourcesDocumentManagerModule.Create_New_Excel_Document, DialogServiceIconEnum.Warning);
            }
        }
    }

    private void OpenDocumentExecute()
    {
        // Opening acts only on the focused document, not on the multi-selection.
        var document = SelectedDocumentB.Value;
        if (document == null)
        {
            return;
        }

        if (!OpenFileIsEnabledB.Value)
        {
            return;
        }

        try
        {
            // The helper gets a callback that runs DeleteDocumentExecute, with its usual checks
            // and confirmation, on the current selection. Any exception is shown in a dialog
            // titled for opening a file.
            documentManagerHelper.OpenDocument(document, "DocumentTree", () => DeleteDocumentExecute(this));
        }
        catch (Exception ex)
        {
            DialogProvider.MessageBox.Ok.Show(ex.Message, ResourcesDocumentManagerModule.Open_File, DialogServiceIconEnum.Error);
        }
    }

    private bool OpenDocumentCanExecute()
    {
        return SelectedDocumentB.Value != null;
    }

    private void AddNewNjDocumentExecute()
    {
        try
        {
            if (!CheckIfAdminIsAuthToAdministrateDocuments())
            {
                return;
            }

            if (documentManagerHelper.IsPenneoNodeOrSubNode(DocumentNodeObjectB.Value))
            {
                return;
            }

            var task             = configurator.Resolve<IOpenNewNjDokumentProgramTask>();
            configurator.Resolve<IFiscalYearDbFacade>();

            DocumentTypeEnum documenttype;
            // Only Swedish and Norwegian cultures have an Torrorix document type. Any other
            // culture throws, and the catch below shows that message to the user.
            if (ThreadCurrentCulturesHelper.IsSweden)
            {
                documenttype = DocumentTypeEnum.WordSE;
            }
            else if (ThreadCurrentCulturesHelper.IsNorway)
            {
                documenttype = DocumentTypeEnum.WordEFU;
            }
            else
            {
                throw new NotImplementedException("AddNewNjDocumentExecute for culture: " + ThreadCurrentCulturesHelper.CultureName);
            }

            // Asks for the "Dokument" system command of the document type chosen above for the
            // current culture.
            var command = njFileService.GetBasicSystemCommand("Dokument", documenttype);

            var clientId  = Convert.ToInt32(UniqueClientIdentifierB.Value);
            var loggedUserId = appServices.LoggedInUserId;
            FiscalYear fiscalYear = null;
            // The program starts in the current node's Path for the current client and logged-in
            // user. Any exception here or earlier is logged at debug level and shown to the user.
            task.Do(command, clientId, fiscalYear, loggedUserId, DocumentNodeObjectB.Value.Path, null, "ClientCard.DocumentTab");
        }
        catch (Exception ex)
        {
            Log.Debug(ex.Message);
            DialogProvider.MessageBox.Ok.Show(ex.Message, ResourcesDocumentManagerModule.Wrong, DialogServiceIconEnum.Error);
        }
    }

    private void DeleteDocumentExecute(DocumentManagerVM documentManagerVM)
    {
        // Every selected document is processed in turn. A null entry, a failed authorization
        // check, any blocking link or an existing signature case file ends the whole loop, and
        // files deleted before that stay deleted.
        var selectedDocuments = GetSelectedDocuments();
        var notShowDialog = false;
        var isDoThisForAllItems = true;
        var totalSelectedDocuments = selectedDocuments.Count;
        var message = string.Empty;

        foreach (var document in selectedDocuments)
        {
            if (document == null)
            {
                return;
            }

            if (!CheckIfAdminIsAuthToAdministrateDocuments())
            {
                return;
            }

            var docId = document.Id;
            var selectedDocument = documentDataFacade.GetDocument(docId);
            // Blocks deletion when a communication link points at this document, or when it has
            // any client agreement or any digital signature document. The warning ends the loop.
            if ((selectedDocument.Documents_Communications != null
                     && selectedDocument.Documents_Communications.Any(x => x.DocumentFk == selectedDocument.Id))
                || (selectedDocument.ClientAgreement != null
                         && selectedDocument.ClientAgreement.Any()
                         || selectedDocument.DigitalSignatureDocuments != null
                         && selectedDocument.DigitalSignatureDocuments.Any()))
            {
                DialogProvider.MessageBox.Ok.Show(
                    ResourcesDocumentManagerModule.Can_Not_Delete_File_Which_Is_Linked_To_Communication_Agreement,
                    ResourcesDocumentManagerModule.Delete_File, DialogServiceIconEnum.Warning);
                return;
            }

            // DigitalSignatureDocument1 links the document to a case file. The file is refused
            // only when that case file is still found in the database.
            var isConnectedToDigitalSignatureCaseFile = selectedDocument.DigitalSignatureDocument1 != null && selectedDocument.DigitalSignatureDocument1.FirstOrDefault() != null;
            DigitalSignatureCaseFile digitalSignatureCaseFile = null;
            if (isConnectedToDigitalSignatureCaseFile)
            {
                var caseFileId = selectedDocument.DigitalSignatureDocument1.First().CaseFileFk;
                using var context = configurator.Resolve<IBureauDbContext>();
                digitalSignatureCaseFile = context.DigitalSignatureCaseFiles.FirstOrDefault(x => x.Id == caseFileId);
            }

            if (digitalSignatureCaseFile != null)
            {
                DialogProvider.MessageBox.Ok.Show(
                    ResourcesDocumentManagerModule.Can_Not_Delete_File_Which_Is_Linked_To_SmartSign,
                    ResourcesDocumentManagerModule.Delete_File, DialogServiceIconEnum.Warning);
                return;
            }

            DialogProvider.MessageBox.YesNoDialogResult msgResult;
            // In a multi-file prompt the do-this-for-all option is returned in notShowDialog and
            // copied into isDoThisForAllItems. Yes with it ticked deletes every later file without
            // asking. No with it ticked ends the loop. An answer without it ticked asks again for
            // the next file.
            if (!notShowDialog)
            {
                message = string.Format(ResourcesDocumentManagerModule.Do_You_Want_To_Delete_The_File, selectedDocument.FileName);

                // Any communication link switches the question to the wording that mentions the
                // link.
                if (selectedDocument.Documents_Communications != null && selectedDocument.Documents_Communications.Any())
                {
                    message = string.Format(ResourcesDocumentManagerModule.Do_You_Want_To_Delete_The_File_Which_Is_Linked_To_Communication, selectedDocument.FileName);
                }

                // A single file gets a plain Yes/No prompt with no do-this-for-all option.
                if (totalSelectedDocuments == 1)
                {
                    msgResult = DialogProvider.MessageBox.YesNo.Show(
                        message,
                        ResourcesDocumentManagerModule.Delete_File, DialogProvider.MessageBox.YesNoDialogResult.Yes, DialogServiceIconEnum.Question);
                }
                else
                {
                    msgResult = DialogProvider.MessageBox.YesNo.ShowWithDoThisForAllItems(
                        out notShowDialog,
                        message,
                        ResourcesDocumentManagerModule.Delete_File, DialogProvider.MessageBox.YesNoDialogResult.Yes, DialogServiceIconEnum.Question, isDoThisForAllItems);

                    isDoThisForAllItems = notShowDialog;
                }
            }
            else
            {
                msgResult = DialogProvider.MessageBox.YesNoDialogResult.Yes;
            }

            switch (msgResult)
            {
                case DialogProvider.MessageBox.YesNoDialogResult.Yes:
                    try
                    {
                        var task = configurator.Resolve<IDeleteFileTask>();
                        // A failed delete is shown in a dialog. The list is still refreshed and
                        // DocumentsChanged is still raised before the loop moves to the next file.
                        task.Do(documentFacade.GetDocumentPath(selectedDocument), selectedDocument, DocumentNodeObjectB.Value);
                    }
                    catch (Exception exception)
                    {
                        DialogProvider.MessageBox.Ok.Show(exception.Message, ResourcesDocumentManagerModule.Delete_File,
                                                          DialogServiceIconEnum.Error);
                    }

                    Refresh();
                    RaiseDocumentsChanged();
                    break;
                case DialogProvider.MessageBox.YesNoDialogResult.No:
                    {
                        if (isDoThisForAllItems)
                        {
                            return;
                        }

                        break;
                    }
            }
        }
    }

    private bool CheckIfAdminIsAuthToAdministrateDocuments()
    {
        // Shows the not-authorized warning and returns false. Every caller returns at once when it
        // gets false.
        if (!IsAuthorizedToAdministrateDocumentsB.Value)
        {
            DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.You_Do_Not_Have_Permission_To_Perform_This,
                ResourcesDocumentManagerModule.Not_Authorized, 
                DialogServiceIconEnum.Warning);

            return false;
        }

        return true;
    }

    private bool DeleteDocumentCanExecute(DocumentManagerVM documentManagerVM)
    {
        // Disabled without a view model parameter, and otherwise subject to the shared
        // multi-select rule, which includes the checked-out test.
        if (documentManagerVM == null)
        {
            return false;
        }

        if (!BaseCanExecuteForMultiSelectDocument())
        {
            return false;
        }

        return true;
    }

    private bool BaseCanExecuteForMultiSelectDocument(bool checkIfIsCheckedOut = true)
    {
        // The shared enable rule requires preview mode off, no null entry in SelectedDocuments and
        // a focused document. When checkIfIsCheckedOut is true, neither the focused document nor
        // any selected document may be checked out. Copy, cut, clipboard copy and attach pass
        // false, so checked-out documents stay usable there.
        if (!CanChange())
        {
            return false;
        }

        if (selectedDocuments.Any())
        {
            foreach (var document in selectedDocuments)
            {
                if (document == null)
                {
                    return false;
                }

                if (checkIfIsCheckedOut && document.IsCheckedOut == true)
                {
                    return false;
                }
            }
        }

        if (SelectedDocumentB.Value == null)
        {
            return false;
        }

        if (checkIfIsCheckedOut && SelectedDocumentB.Value.IsCheckedOut == true)
        {
            return false;
        }

        return true;
    }

    private void SaveLocalCopyOfDocumentExecute()
    {
        // Shows one save dialog per selected document. A null entry or a missing file ends the
        // loop, while a cancelled dialog skips only that document.
        var documents = GetSelectedDocuments();
        try
        {
            foreach (var doc in documents)
            {
                if (doc == null)
                {
                    return;
                }

                if (!CheckIfPhysicalFileExists(doc))
                {
                    return;
                }

                //SaveFileDialog Settings
                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.Title = ResourcesDocumentManagerModule.Save_Copy_As;
                // FileName may carry a path. Only the name part is proposed in the dialog and used
                // to rebuild the source path.
                var fileNameWithoutPath = Path.GetFileName(doc.FileName);
                saveFileDialog.FileName = fileNameWithoutPath;
                // The extension comes from the stored file path, so the dialog filter offers the
                // source file's own type.
                var fileExtensionWithDot = Path.GetExtension(documentFacade.GetDocumentPath(doc));
                saveFileDialog.DefaultExt = fileExtensionWithDot;
                saveFileDialog.Filter = string.Format(ResourcesDocumentManagerModule.FileType, fileExtensionWithDot);

                if (saveFileDialog.ShowDialog() == true)
                {
                    string destinationFilePath = saveFileDialog.FileName;
                    // The source path is rebuilt from the node folder's full path plus the file
                    // name, not taken from GetDocumentPath.
                    var documentFilePath = Path.Combine(documentFolderFacade.GetFullPath(doc.DocumentNode.Path), fileNameWithoutPath);
                    // The overwrite flag makes File.Copy replace an existing file at the chosen
                    // destination without asking.
                    File.Copy(documentFilePath, destinationFilePath, true);

                    // Torrorix copies saved outside the archive are detached from the client: the
                    // client number metadata is set to "0" and the checkout marker is removed.
                    // Each failure is shown but does not stop the save.
                    if (njFileService.IsNjFile(destinationFilePath))
                    {
                        // In this case we don't want to write clientNr to the file properties. 
                        // We need to set the original clientNr to 0.
                        getNjFileMetaData.AddMetaData(destinationFilePath, BureauMetaDataKeyName, "0", out var errormessage);
                        if (!string.IsNullOrEmpty(errormessage))
                        {
                            DialogProvider.MessageBox.Ok.Show(errormessage, ResourcesDocumentManagerModule.Wrong,
                                                              DialogServiceIconEnum.Error);
                        }

                        getNjFileMetaData.RemoveCheckedOutMetadata(destinationFilePath, out errormessage);
                        if (!string.IsNullOrEmpty(errormessage))
                        {
                            DialogProvider.MessageBox.Ok.Show(errormessage, ResourcesDocumentManagerModule.Wrong,
                                                              DialogServiceIconEnum.Error);
                        }
                    }
                }
            }
        }
        catch (Exception exception)
        {
            DialogProvider.MessageBox.Ok.Show(exception.Message, ResourcesDocumentManagerModule.Wrong, DialogServiceIconEnum.Error);
        }

        // Runs after the loop ends normally, stops early, or has an error caught and shown.
        Refresh();
    }

    private bool SaveLocalCopyOfDocumentCanExecute()
    {
        if (!BaseCanExecuteForMultiSelectDocument())
        {
            return false;
        }

        return true;
    }

    private bool CopyDocumentCanExecute(DocumentManagerVM documentManagerVM)
    {
        if (documentManagerVM == null)
        {
            return false;
        }

        if (!BaseCanExecuteForMultiSelectDocument(false))
        {
            return false;
        }

        return true;
    }

    private void CopyDocumentToSameFolderExecute(DocumentManagerVM documentManagerVM)
    {
        if (!CheckIfAdminIsAuthToAdministrateDocuments())
        {
            return;
        }

        var task = configurator.Resolve<ICopyDocumentTask>();

        var documents = GetSelectedDocuments();

        // A document with a digital signature or without its file stops the loop. Documents before
        // it have already been copied, and the list is still refreshed.
        foreach (var doc in documents)
        {
            if (doc.DigitalSignatureDocuments.Any())
            {
                DialogProvider.MessageBox.Ok.Show(
                    ResourcesDocumentManagerModule.Penneo_Cant_Copy_Documents,
                    ResourcesDocumentManagerModule.Wrong, DialogServiceIconEnum.Error);
                break;
            }

            if (!CheckIfPhysicalFileExists(doc))
            {
                break;
            }

            // ICopyDocumentTask makes each copy for the active administrator and the current
            // client.
            task.Do(doc, appServices.ActiveAdministratorId.Value, Convert.ToInt32(UniqueClientIdentifierB.Value));
        }

        // Refreshes the view model passed as parameter, after any documents copied before a stop.
        documentManagerVM.Refresh();
        RaiseDocumentsChanged();
    }

    private void SendDocumentByMailExecute()
    {
        var documents = GetSelectedDocuments();

        // Documents whose file is missing are removed from the list, each with a not-found
        // message. If none remain, nothing is sent.
        CheckIfPhysicalFilesExists(documents);

        if (!documents.Any())
        {
            return;
        }

        SendDocumentsByMail(documents);
    }

    private bool SendDocumentsByMail(List<Document> documents)
    {
        // Opens a person picker for the client in a resizable 565 by 465 dialog. The documents go
        // to the ticked persons with the template and tags chosen there. The method returns the
        // sender's result, or false when the dialog was not confirmed or nobody was ticked.
        var selectMultiPersonVm = configurator.Resolve<ISelectMultiPersonVM>();
        selectMultiPersonVm.Init(Client);

        DialogProvider.ShowDialogDefault.ShowDialog<SelectMultiPersonView>(selectMultiPersonVm,
                                                                           new DialogProvider.DialogOptions
                                                                           {
                                                                               DialogTitle = F.Client,
                                                                               AllowResize = true,
                                                                               DialogSize = new Size(565, 465)
                                                                           });

        if (selectMultiPersonVm.IsOkExecuted)
        {
            if (selectMultiPersonVm.PersonsB.Value.Any(x => x.IsSelected))
            {
                return configurator.Resolve<ISendMailCommand>().SendEmailFromClientExecute(Client.Id, selectMultiPersonVm.PersonsB.Value.Where(x => x.IsSelected).ToList(),
                                                                                           appServices.LoggedInUserEmailId,
                                                                                           selectMultiPersonVm.GetTemplateData(), selectMultiPersonVm.SelectedTagsIds, documents,
                                                                                           documentFacade);
            }
        }

        return false;
    }

    public List<Document> GetSelectedDocuments()
    {
        // Returns a new list holding the multi-selection plus the focused document when its id is
        // not already in it. For example, selected ids 3 and 5 with focus on 7 give 3, 5, 7, while
        // focus on 5 gives 3, 5. Callers may remove items from this list without changing
        // SelectedDocuments.
        var documents = SelectedDocuments.ToList();
        if (SelectedDocumentB.Value != null && documents.All(x => x.Id != SelectedDocumentB.Value.Id))
        {
            documents.Add(SelectedDocumentB.Value);
        }

        return documents;
    }

    private bool SendDocumentByMailCanExecute()
    {
        // Enabled outside preview mode when at least one document is selected and both the client
        // and the logged-in user have an email address.
        if (!CanChange())
        {
            return false;
        }

        var documents = GetSelectedDocuments();
        return FileInfoIsSet(documents);
    }

    public bool RenameDocumentCanExecute()
    {
        // Only the focused document counts here. The multi-selection is not checked.
        if (!CanChange())
        {
            return false;
        }

        if (SelectedDocumentB.Value == null)
        {
            return false;
        }

        if (SelectedDocumentB.Value.IsCheckedOut == true)
        {
            return false;
        }

        return true;
    }

    public void RenameDocumentExecute()
    {
        if (!CheckIfAdminIsAuthToAdministrateDocuments())
        {
            return;
        }

        var task = configurator.Resolve<IRenameDocumentNameTask>();

        var document = SelectedDocumentB.Value;

        if (document == null)
        {
            return;
        }

        if (!CheckIfPhysicalFileExists(document))
        {
            return;
        }

        // A document in digital signing can be renamed only by the user who created its case file.
        // The first signature link decides.
        if (document.DigitalSignatureDocuments.Any() && document.DigitalSignatureDocuments.First().DigitalSignatureCaseFile.CreatedBy != appServices.LoggedInUserId)
        {
            DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.Penneo_Cant_Rename_Other_Users_Documents,
                                              ResourcesDocumentManagerModule.Wrong, DialogServiceIconEnum.Error);
            return;
        }
        
        // The task shows the rename dialog for the current file name. The list reloads only if the
        // user confirmed with OK.
        task.Do(document.FileName, string.Empty, document, appServices.ActiveAdministratorId.Value, false);

        if (task.RenameDocumentDialogVM.OkClicked)
        {
            Refresh();
        }
    }

    /// <summary>
    /// Restore needs an Torrorix file that is not checked out and a backup file on disk; the backup
    /// is the file that RestoreDocumentExecute copies back.
    /// </summary>
    private bool RestoreDocumentCanExecute()
    {
        if (!CanChange())
        {
            return false;
        }

        var document = SelectedDocumentB.Value;
        if (document != null)
        {
            if (document.IsCheckedOut == true)
            {
                return false;
            }

            var filePath = documentFacade.GetDocumentPath(document);

            if (njFileService.IsNjFile(Path.GetExtension(filePath)))
            {
                var backUpFilePath = documentFacade.GetBackUpFilePath(document);

                if (File.Exists(backUpFilePath))
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void RestoreDocumentExecute()
    {
        try
        {
            if (!CheckIfAdminIsAuthToAdministrateDocuments())
            {
                return;
            }

            var document = SelectedDocumentB.Value;
            if (document == null)
            {
                return;
            }

            if (!CheckIfPhysicalFileExists(document))
            {
                return;
            }

            // Asks for confirmation and names the document in the question.
            var message = ResourcesDocumentManagerModule.Would_You_Like_To_Restore_Previous_Version_Of_Document + " " + document.FileName + " ?";
            var result = DialogProvider.MessageBox.YesNo.Show(message, ResourcesDocumentManagerModule.Restore_File,
                                                              DialogProvider.MessageBox.YesNoDialogResult.Yes, DialogServiceIconEnum.Question);

            if (result == DialogProvider.MessageBox.YesNoDialogResult.Yes)
            {
                var filePath = documentFacade.GetDocumentPath(document);
                var backUpFilePath = documentFacade.GetBackUpFilePath(document);
                // Overwrite is on, so the backup replaces the document's current file.
                File.Copy(backUpFilePath, filePath, true);
            }
        }
        catch (Exception exception)
        {
            // Rethrows as a plain Exception that keeps the message and holds the original as its
            // inner exception, so the failure reaches the caller rather than a dialog.
            throw new Exception(exception.Message, exception);
        }
    }

    private bool CutDocumentCanExecute(DocumentManagerVM documentManagerVM)
    {
        if (!BaseCanExecuteForMultiSelectDocument(false))
        {
            return false;
        }

        return true;
    }

    private void CutDocumentExecute(DocumentManagerVM documentManagerVM)
    {
        // Stores the selection for a later paste, and nothing moves yet. A document with any
        // digital signature refuses the whole cut and keeps any earlier cut list.
        if (!CheckIfAdminIsAuthToAdministrateDocuments())
        {
            return;
        }

        var documents = GetSelectedDocuments();

        if (documents.Any(x => x.DigitalSignatureDocuments.Any()))
        {
            DialogProvider.MessageBox.Ok.Show(
                ResourcesDocumentManagerModule.Penneo_Cant_Cut_Documents, ResourcesDocumentManagerModule.Wrong,
                DialogServiceIconEnum.Error);
            return;
        }

        // Past the refusal check the old cut is cleared. The missing-file check then drops files
        // from the new list with a message.
        CutDocuments.Clear();

        CheckIfPhysicalFilesExists(documents);

        // CutDocuments now points at the list that GetSelectedDocuments returned, without any file
        // that was missing.
        CutDocuments = documents;
    }

    private bool CopyToDocumentClipboardCanExecute(DocumentManagerVM documentManagerVM)
    {
        if (documentManagerVM == null)
        {
            return false;
        }

        return BaseCanExecuteForMultiSelectDocument(false);
    }

    private void CopyToDocumentClipboardExecute(DocumentManagerVM documentManagerVM)
    {
        if (!CheckIfAdminIsAuthToAdministrateDocuments())
        {
            return;
        }

        // Puts the existing files on the clipboard and clears any pending cut, so that the next
        // paste copies from the clipboard instead of moving documents.
        var task = configurator.Resolve<ICopyToClipboardTask>();

        try
        {
            var documents = GetSelectedDocuments();

            CheckIfPhysicalFilesExists(documents);

            task.Do(documents);
            documentManagerVM.CutDocuments.Clear();
        }
        catch (Exception ex)
        {
            DialogProvider.MessageBox.Ok.Show(ex.Message, ResourcesDocumentManagerModule.Wrong,
                                              DialogServiceIconEnum.Error);
        }
    }

    private bool PasteDocumentCanExecute(DocumentManagerVM documentManagerVM)
    {
        // A pending cut enables paste only outside preview mode. Otherwise the result depends only
        // on whether the clipboard holds a file list.
        if (documentManagerVM != null
         && CanChange()
         && documentManagerVM.CutDocuments != null
         && documentManagerVM.CutDocuments.Any())
        {
            return true;
        }

        return ClipboardHasFiles();
    }

    private bool ClipboardHasFiles()
    {
        // Any exception while reading the clipboard counts as no files.
        try
        {
            if (Clipboard.GetFileDropList().Count > 0)
            {
                return true;
            }
        }
        catch (Exception)
        {
            return false;
        }

        return false;
    }

    private void PasteDocumentExecute(DocumentManagerVM documentManagerVM)
    {
        // With no pending cut, files from the clipboard are copied into the current node.
        // Otherwise each cut document is moved.
        if (!CheckIfAdminIsAuthToAdministrateDocuments())
        {
            return;
        }

        try
        {
            // Returning here skips the refresh, keeps the cut list and raises no event.
            if (documentManagerHelper.IsPenneoNodeOrSubNode(DocumentNodeObjectB.Value))
            {
                return;
            }

            if (!documentManagerVM.CutDocuments.Any())
            {
                // Clipboard paths are imported with the same helper call used for Outlook
                // attachment drops, into FolderNodePathB and the current node.
                var files = Clipboard.GetFileDropList().Cast<string>().ToList();
                documentManagerHelper.ProcessAllFilesCopyData(files, FolderNodePathB.Value, Convert.ToInt32(UniqueClientIdentifierB.Value), DocumentNodeObjectB.Value, appServices.ActiveAdministratorId.Value);
            }
            else
            {
                var task = configurator.Resolve<IMoveDocumentTask>();
                foreach (var cutDocument in documentManagerVM.CutDocuments)
                {
                    // Moves go to the node, folder path and client of the view model passed in,
                    // using the active administrator.
                    task.Do(cutDocument, documentManagerVM.DocumentNodeObjectB.Value, documentManagerVM.FolderNodePathB.Value, Convert.ToInt32(documentManagerVM.UniqueClientIdentifierB.Value), appServices.ActiveAdministratorId.Value);
                }
            }
        }
        catch (Exception ex)
        {
            DialogProvider.MessageBox.Ok.Show(ex.Message, ResourcesDocumentManagerModule.Wrong, DialogServiceIconEnum.Error);
        }

        // Runs after a success or after a shown error. The cut list is emptied either way, so a
        // failed move is not retried by pasting again.
        documentManagerVM.Refresh();
        documentManagerVM.CutDocuments.Clear();
        RaiseDocumentsChanged();
    }

    private bool SendManyDocumentsByMailCanExecute()
    {
        if (!CanChange())
        {
            return false;
        }

        // Enabled outside preview mode when both email addresses are present. An empty attachment
        // list is handled with a warning when sending.
        if ((SelectedDocumentsToSendEmail != null) && (!string.IsNullOrEmpty(ClientEmailAddress) && !string.IsNullOrEmpty(appServices.LoggedInUserEmailId)))
        {
            return true;
        }

        return false;
    }

    private void SendManyDocumentsByMail()
    {
        // Documents with missing files are removed from a copy of the list, not from
        // SelectedDocumentsToSendEmail. The emptiness check and the send below use that copy.
        var documents = SelectedDocumentsToSendEmail.ToList();
        CheckIfPhysicalFilesExists(documents);

        if (!documents.Any())
        {
            DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.There_Are_No_Attachments, ResourcesDocumentManagerModule.Send_Attachments + ".",
                                              DialogServiceIconEnum.Warning);
            return;
        }

        // The attachment list is cleared only when the send reports success.
        var isSentSuccessfully = SendDocumentsByMail(documents);

        if (isSentSuccessfully)
        {
            ClearAttachedDocuments(this);
        }
    }

    private void AddDocumentToSendEmailCommandExecute()
    {
        // Adds the selected documents whose id is not yet attached and updates the count after
        // each one. The first missing file stops the loop, and documents added before it stay
        // attached.
        var documents = GetSelectedDocuments();

        foreach (var selectedDocument in documents)
        {
            if (!CheckIfPhysicalFileExists(selectedDocument))
            {
                return;
            }

            if (SelectedDocumentsToSendEmail.All(x => x.Id != selectedDocument.Id))
            {
                SelectedDocumentsToSendEmail.Add(selectedDocument);
                NumberOfDocumentsToSendEmailB.Value = SelectedDocumentsToSendEmail.Count;
                NumberOfDocumentsToSendEmailB.RefreshAllBindings();
            }
        }
    }

    private void AddDocumentToSendEmail(List<Document> documents)
    {
        // Used for drops: missing or already attached documents are skipped rather than stopping
        // the loop, and the count is updated once at the end.
        foreach (var document in documents)
        {
            if (CheckIfPhysicalFileExists(document))
            {
                if (!CheckIfSelectedDocumentIsAlreadyAttached(document))
                {
                    SelectedDocumentsToSendEmail.Add(document);
                }
            }
        }

        NumberOfDocumentsToSendEmailB.Value = SelectedDocumentsToSendEmail.Count;
        NumberOfDocumentsToSendEmailB.RefreshAllBindings();
    }

    private bool AddDocumentToSendEmailCanExecute()
    {
        // Disabled by the shared rule, when any selected document is already attached by id, or
        // when the client has no email address.
        if (!BaseCanExecuteForMultiSelectDocument(false))
        {
            return false;
        }

        var selectedFilesByMultiSelect = GetSelectedDocuments();

        foreach (var selectedDocument in selectedFilesByMultiSelect)
        {
            if (SelectedDocumentsToSendEmail.Any(x => x.Id == selectedDocument.Id))
            {
                return false;
            }
        }

        foreach (var document in selectedFilesByMultiSelect)
        {
            if (string.IsNullOrEmpty(ClientEmailAddress) || SelectedDocumentsToSendEmail.Contains(document))
            {
                return false;
            }
        }

        return true;
    }

    private bool CheckIfSelectedDocumentIsAlreadyAttached(Document selectedDocument)
    {
        // Compares by id, so a different instance of an attached document counts as attached. A
        // null document never does.
        if (selectedDocument == null)
        {
            return false;
        }

        return SelectedDocumentsToSendEmail.Where(x => x.Id == selectedDocument.Id).Any();
    }

    private void ClearAttachedDocuments(DocumentManagerVM documentManagerVM)
    {
        // Empties the passed view model's attachment list and publishes the new count, which is
        // zero.
        documentManagerVM.SelectedDocumentsToSendEmail.Clear();
        documentManagerVM.NumberOfDocumentsToSendEmailB.Value = SelectedDocumentsToSendEmail.Count;
        documentManagerVM.NumberOfDocumentsToSendEmailB.RefreshAllBindings();
    }

    private bool ClearAttachedDocumentsCanExecute(DocumentManagerVM documentManagerVM)
    {
        if (!CanChange())
        {
            return false;
        }

        if (documentManagerVM != null)
        {
            if (documentManagerVM.SelectedDocumentsToSendEmail.Any())
            {
                return true;
            }
        }

        return false;
    }

    private void SwapListViewCommandExecute()
    {
        // Flipping the flag runs Refresh through ShowFlatListCheckedB.After.
        ShowFlatListCheckedB.Value = !ShowFlatListCheckedB.Value;
    }

    #region Validation

    public IBoundProperty<IDocValidatorVM> DocValidatorVMB { get; set; }

    private async void ShowValidationDialogCommandExecute()
    {
        // A fresh validator works on the latest invalid list for the current client. When it
        // reports changes, the list is reloaded and validation runs again.
        DocValidatorVMB.Value = configurator.Resolve<IDocValidatorVM>();

        // Client must be set here, because its id scopes the validator and the later validation
        // run.
        var isUpdated = DocValidatorVMB.Value.Do(invalidDocumentsList, FolderNodePathB.Value, Client.Id);

        if (!isUpdated)
        {
            return;
        }

        Refresh();
        await DocumentsValidationAsync(Client.Id);
    }
    
    /// <summary>
    /// Resolves a fresh validator, replaces the invalid document list from the client's whole
    /// document folder, and updates the warning button and tooltip.
    /// </summary>
    public async Task DocumentsValidationAsync(int clientId)
    {
        // A new validator instance is resolved for each run.
        DocValidatorVMB.Value = configurator.Resolve<IDocValidatorVM>();

        // The folder checked is the client id under RootFolderPathForDocumentManager. For client
        // 123 that is the root folder joined with "123".
        invalidDocumentsList = await DocValidatorVMB.Value.GetInvalidDocumentsListAsync(clientId, Path.Combine(RootFolderPathForDocumentManager, clientId.ToString()));

        UpdateValidationState();
    }

    private void UpdateValidationState()
    {
        // The warning button is shown when at least one document failed. The tooltip is formatted
        // with the count even when the count is zero.
        IsButtonValidationFailedVisibleB.Value = invalidDocumentsList.Any() ? Visibility.Visible : Visibility.Collapsed;
        ButtonValidationFailedToolTipB.Value = string.Format(ResourcesDocumentManagerModule.Validation_Error_Tooltip, invalidDocumentsList.Count);
    }

    #endregion
    #region NjRebuilding

    private void CreateDigitalSignature(Document document)
    {
    }

    #endregion

    #region Check

    /// <summary>
    ///     Checks whether physical file exists.
    /// </summary>
    /// <param name="document">
    ///     The document.
    /// </param>
    /// <param name="showMessageDialog">
    ///     if set to <c>true</c> show message dialog.
    /// </param>
    private bool CheckIfPhysicalFileExists(Document document, bool showMessageDialog = true)
    {
        // Builds the path with a fresh database context and tests it on disk. A missing file shows
        // a not-found error with an empty title unless showMessageDialog is false, and returns
        // false.
        using (var dataContext = configurator.Resolve<IBureauDbContext>())
        {
            var filePath = documentFacade.GetDocumentPath(dataContext, document);

            if (!File.Exists(filePath))
            {
                if (showMessageDialog)
                {
                    var message = string.Format(F.File_X_Not_Found, document.FileName);
                    DialogProvider.MessageBox.Ok.Show(message, "", DialogServiceIconEnum.Error);
                }

                return false;
            }
        }

        return true;
    }

    private void CheckIfPhysicalFilesExists(List<Document> documents)
    {
        // Loops over a copy, so documents can be removed from the passed list during the loop. The
        // caller's list shrinks in place, each removal with its own message.
        foreach (var doc in documents.ToList())
        {
            if (!CheckIfPhysicalFileExists(doc))
            {
                documents.Remove(doc);
            }
        }
    }

    private bool CanChange()
    {
        // Preview mode is read-only: each CanExecute that calls this is disabled while
        // ShowPreviewB is true.
        if (ShowPreviewB.Value)
        {
            return false;
        }

        return true;
    }

    private void AfterCanChange()
    {
        // Hides the attach button, the Nj program button, the command buttons, the context menu
        // and the checkout controls together.
        if (ShowPreviewB.Value)
        {
            IsButtonAttachManyDocsVisibleB.Value = false;
            IsButtonNjDokProgramVisibleB.Value = Visibility.Collapsed;
            ShowButtonsVisibleB.Value = Visibility.Collapsed;
            ShowContextMenuVisibleB.Value = Visibility.Collapsed;
            DocumentCheckoutVMB.Value.CheckInCheckOutVisibleB.Value = Visibility.Collapsed;
        }
    }

    #endregion

    #region Wrapper and outlook related

    private void RemoveWrapperFromListAndStopSubscribing(object sender)
    {
        // Handles WrapperExecuted: it removes the finished wrapper from wrapperList and detaches
        // itself from that wrapper. Senders of another type are ignored.
        var senderWrapper = sender as WrappedOutllookMailItem;

        if (senderWrapper != null)
        {
            wrapperList.Remove(senderWrapper);
            senderWrapper.WrapperExecuted -= RemoveWrapperFromListAndStopSubscribing;
        }
    }

    #endregion

    #region Folder files

    /// <summary>
    ///     Get the list of Files In Directory, 
    /// </summary>
    /// <param name="directory">
    ///     The directory.
    /// </param>
    /// <returns>
    ///     The list of files.
    /// </returns>
    public IList<FileInfo> GetFilesInDirectory(string directory)
    {
        // Lists the non-hidden files in a folder. A missing folder is created first, and a
        // RefreshFolders handler, if attached, is told to reload. Errors are shown and give null
        // rather than an empty list.
        var fileList = new List<FileInfo>();

        try
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);

                if (RefreshFolders != null)
                {
                    RefreshFolders(this, new EventArgs());
                }
            }

            var directoryInfo = new DirectoryInfo(directory);
            var files         = directoryInfo.GetFiles();

            var fileProj = from f in files
                           select f;
            var fileSort = fileProj.Where(f => (f.Attributes & FileAttributes.Hidden) == 0);

            foreach (var fileInfo in fileSort)
            {
                // Refresh makes each FileInfo re-read its attributes and times from disk before it
                // is returned.
                fileInfo.Refresh();
                fileList.Add(fileInfo);
            }

            return fileList;
        }
        catch (Exception exception)
        {
            DialogProvider.MessageBox.Ok.Show(exception.Message, ResourcesDocumentManagerModule.Error_GetFiles_From_Directory,
                                              DialogServiceIconEnum.Error);
        }

        return null;
    }

    /// <summary>
    ///     Get the list of documents in a document node.
    /// </summary>
    /// <param name="documentNode">
    ///     The DocumentNode.
    /// </param>
    /// <returns>
    ///     The list of documents.
    /// </returns>
    public IList<Document> GetFilesInDirectory(DocumentNode documentNode)
    {
        // Returns the node's documents newest first by UpdatedOn, limited to FileExtensionFilter
        // when one is set, and starts the background fill of their file details. Errors are shown
        // and give null.
        var documentList = new List<Document>();
        
        try
        {
            if(documentNode.Documents.Any())
            {
                if(!string.IsNullOrEmpty(FileExtensionFilter))
                {
                    documentList.AddRange(documentNode.Documents.Where(x =>
                                                                       {
                                                                           var ext = Path.GetExtension(x.FileName);
                                                                           // The extension is lowercased before the comparison,
                                                                           // so the filter must be lowercase and include the
                                                                           // dot. For example, ".pdf" matches "Report.PDF".
                                                                           return ext != null && ext.ToLower() == FileExtensionFilter;
                                                                       })
                                          .OrderByDescending(x => x.UpdatedOn));
                }
                else
                {
                    documentList.AddRange(documentNode.Documents.OrderByDescending(x => x.UpdatedOn));
                }
            }

            documentList = FillDocumentsInfo(documentList);
            return documentList;

        }
        catch (Exception exception)
        {
            DialogProvider.MessageBox.Ok.Show(exception.Message, ResourcesDocumentManagerModule.Error_Getting_Files_From_Folder,
                                              DialogServiceIconEnum.Error);
        }

        return null;
    }

    public IList<Document> GetFilesInNodes(List<DocumentNode> documentNodes)
    {
        // Joins the documents of the given nodes in list order. Each node's documents are sorted
        // within that node, not across nodes.
        var documentList = new List<Document>();

        foreach (var node in documentNodes)
        {
            var documents = GetFilesInDirectory(node);
            documentList.AddRange(documents);
        }

        return documentList;
    }

    private List<Document> FillDocumentsInfo(List<Document> documents)
    {
        // Marks every document as loading and returns at once. A background task then reads each
        // file's dates and checkout text and clears IsLoading. Each property write goes through
        // TaskManager.BeginInvoke and is awaited, so documents finish one at a time in list order.
        documents.ForEach(x => x.IsLoading = true);

        Task.Run(async () =>
        {
            using (var dataContext = configurator.Resolve<IBureauDbContext>())
            {
                foreach (var document in documents)
                {
                    var filePath = documentFacade.GetDocumentPath(dataContext, document);

                    // A document whose file is missing keeps its previous dates but is still
                    // marked as loaded.
                    if (File.Exists(filePath))
                    {
                        var fileInfo = new FileInfo(filePath);
                        await TaskManager.BeginInvoke(() => SetDocumentDates(document, fileInfo));
                    }

                    if (document.IsCheckedOut)
                    {
                        await TaskManager.BeginInvoke(() => SetDocumentCheckedOutBy(document));
                    }

                    await TaskManager.BeginInvoke(() =>
                    {
                            document.IsLoading = false;
                    });
                }
            }
        }, cancellationManager.CancellationToken);

        return documents;
    }

    private void SetDocumentCheckedOutBy(Document document)
    {
        // Builds the display text from the resource label and the signature of the administrator
        // who holds the checkout.
        document.CheckedOutBy =
            $"{ResourcesDocumentManagerModule.Checked_Out_By} {document.AdminCheckedOutBy.Signature}";
    }

    private void SetDocumentDates(Document document, FileInfo fileInfo)
    {
        // Copies the last write time and the creation time from disk. If either comes back as
        // DateTime.MinValue, the database value is used instead: UpdatedOn for the modified time
        // when present, and CreatedOn for the creation time.
        document.LastModifiedOn = fileInfo.LastWriteTime;
        document.PhysicalFileCreatedOn = fileInfo.CreationTime;
        
        if (document.LastModifiedOn == DateTime.MinValue)
        {
            if (document.UpdatedOn != null)
            {
                document.LastModifiedOn = document.UpdatedOn.Value;
            }
        }

        if (document.PhysicalFileCreatedOn == DateTime.MinValue)
        {
            document.PhysicalFileCreatedOn = document.CreatedOn;
        }
    }

    #endregion

    #region Drag and drop related

    private bool CheckIfDirectoryExists(DataObject dropData)
    {
        // True when any dropped path is a folder. File.GetAttributes throws for a path that no
        // longer exists.
        var fileNames = dropData.GetFileDropList();
        foreach (string fileName in fileNames)
        {
            var attributes = File.GetAttributes(fileName);
            if ((attributes & FileAttributes.Directory) == FileAttributes.Directory)
            {
                return true;
            }
        }

        return false;
    }

    #region Send mail

    private bool FileInfoIsSet(IEnumerable<Document> documents)
    {
        // True when there is at least one document and both the client and the logged-in user have
        // an email address. File details are not checked.
        if (documents != null && documents.Any() &&
            ((!string.IsNullOrEmpty(ClientEmailAddress) && !string.IsNullOrEmpty(appServices.LoggedInUserEmailId))))
        {
            return true;
        }

        return false;
    }

    #endregion

    #endregion

    #region Temp Image files for office documents

    private void SetImagesForOfficeApps()
    {
        // Runs once from the constructor. Each helper swallows its own failure and leaves its path
        // property unset.
        GetImageForWord();
        GetImageForExcel();
    }

    private void GetImageForExcel()
    {
        try
        {
            // GetTempFileName creates a unique .tmp file. The same path with .tmp replaced by .xls
            // becomes a separate empty file created next.
            var fileName = Path.GetTempFileName().Replace(".tmp", ".xls");
            // The using statement closes the file handle at once, leaving an empty file on disk.
            using (File.Create(fileName)) ;
            TempExcelFileForImagePathB.Value = fileName;
        }
        catch
        {
        }
    }

    private void GetImageForWord()
    {
        try
        {
            var fileName = Path.GetTempFileName().Replace(".tmp", ".doc");
            using (File.Create(fileName)) ;
            TempWordFileForImagePathB.Value = fileName;
        }
        catch
        {
        }
    }

    #endregion
    
    // ReSharper disable UnusedParameter.Global
    public void DragOver(DropInfo dropInfo)
    {
        // Decides the drop effect. External file lists without folders, and Outlook attachments,
        // get Copy. Documents dragged onto the attach-to-mail button get Copy when none of them is
        // attached yet. Everything else gets None. In preview mode nothing is set.
        if (!CanChange())
        {
            return;
        }

        var visualTarget = dropInfo.VisualTarget as NjIconButtonAttachManyDocsToMail;
        var draggedDocuments = new List<Document>();

        var singleDraggedDocument = dropInfo.Data as Document;

        if (singleDraggedDocument != null)
        {
            draggedDocuments.Add(singleDraggedDocument);
        }
        else
        {
            var listDraggedDocuments = dropInfo.Data as IEnumerable<Document>;

            if (listDraggedDocuments != null)
            {
                draggedDocuments.AddRange(listDraggedDocuments);
            }
        }
        
        var dataObject = dropInfo.Data as DataObject;

        if (dataObject != null)
        {
            // We are allowing multiple files to drop simultaneously, lest the user
            // copy files in an uncontrolled manner (as in they have full rein to drop
            // all kinds of files in.
            if (dataObject.ContainsFileDropList() && !CheckIfDirectoryExists(dataObject) || OutlookDragAndDropHandler.IsOutlookAttachment(dataObject))
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Copy;
                return;
            }
        }

        // Attachment is compared by id, so a single attached document among those dragged refuses
        // the whole drag.
        if (visualTarget != null && draggedDocuments.Any() && !SelectedDocumentsToSendEmail.Any(x => draggedDocuments.Any(d => d.Id == x.Id)))
        {
            dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
            dropInfo.Effects = DragDropEffects.Copy;
            return;
        }

        // The highlight is set even when the drop is refused with Effects None.
        dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
        dropInfo.Effects = DragDropEffects.None;
    }

    // ReSharper restore UnusedParameter.Global
    public void Drop(DropInfo dropInfo)
    {
        // Documents dropped on the attach button join the mail list. External files are imported
        // into the current node through the Nj path, the Outlook path or a plain copy. After an
        // import the list reloads, and when folders changed the folder tree reloads as well.
        if (!CheckIfAdminIsAuthToAdministrateDocuments())
        {
            return;
        }

        var visualTarget = dropInfo.VisualTarget as NjIconButtonAttachManyDocsToMail;
        var singleDocument = dropInfo.Data as Document;
        var documents = new List<Document>();
        if (singleDocument != null)
        {
            documents.Add(singleDocument);
        }
        else
        {
            var multipleDocuments = dropInfo.Data as IEnumerable<Document>;
            if (multipleDocuments != null)
            {
                documents.AddRange(multipleDocuments);
            }
        }

        documents = documents.Distinct().ToList();

        // When the drop holds several documents, singleDocument is null here.
        // AddDocumentToSendEmail still skips documents that are already attached.
        if (visualTarget != null && documents.Any() && !SelectedDocumentsToSendEmail.Contains(singleDocument))
        {
            AddDocumentToSendEmail(documents);
            return;
        }

        var dataObject = dropInfo.Data as DataObject;

        if (dataObject != null)
        {
            if (dataObject.ContainsFileDropList() || OutlookDragAndDropHandler.IsOutlookAttachment(dataObject))
            {
                var task = configurator.Resolve<IDocumentManagerHelper>();
                DocumentNode documentNode = null;

                // Drops on the button named "NjDropBoxBtn" take the Torrorix file import path
                // instead of the plain file copy.
                if (dropInfo.VisualTarget is FrameworkElement && ((FrameworkElement)dropInfo.VisualTarget).Name == "NjDropBoxBtn")
                {
                    documentNode = task.ProcessNjFilesDropData(dropInfo, FolderNodePathB.Value, Convert.ToInt32(UniqueClientIdentifierB.Value), DocumentNodeObjectB.Value, appServices.ActiveAdministratorId.Value);
                }
                else if (OutlookDragAndDropHandler.IsOutlookAttachment(dataObject))
                {
                    var filesFromOutlook = OutlookDragAndDropHandler.GetAttachedFiles(dataObject);
                    // Outlook files are imported only when the returned collection can be
                    // disposed. The collection is disposed right after the import.
                    if (filesFromOutlook != null && filesFromOutlook.Any() && filesFromOutlook is IDisposable)
                    {
                        using ((IDisposable)filesFromOutlook)
                        {
                            documentNode = task.ProcessAllFilesCopyData(filesFromOutlook, FolderNodePathB.Value, Convert.ToInt32(UniqueClientIdentifierB.Value), DocumentNodeObjectB.Value, appServices.ActiveAdministratorId.Value);
                        }
                    }
                }
                else
                {
                    // The Penneo node guard applies only to plain file drops; the Torrorix and
                    // Outlook paths do not check it here.
                    if (task.IsPenneoNodeOrSubNode(DocumentNodeObjectB.Value))
                    {
                        return;
                    }

                    documentNode = task.ProcessAllFilesDropData(dropInfo, FolderNodePathB.Value, Convert.ToInt32(UniqueClientIdentifierB.Value), DocumentNodeObjectB.Value, appServices.ActiveAdministratorId.Value);
                }

                Refresh();

                // When the helper reports folder changes and a RefreshFolders handler exists, the
                // view switches to the node the import returned, if any, and the folder tree
                // reloads.
                if (task.FoldersHasChanges && RefreshFolders != null)
                {
                    if (documentNode != null)
                    {
                        DocumentNodeObjectB.Value = documentNode;
                    }

                    RefreshFolders(this, new EventArgs());
                }

                RaiseDocumentsChanged();
            }
        }
    }

    /// <summary>
    /// Only drags that start from a GridControl carry data.
    /// </summary>
    public void StartDrag(DragInfo dragInfo, out IEnumerable<DragData> additionalData)
    {
        additionalData = null;
        var documentGridControl = dragInfo.VisualSource as GridControl;

        if (documentGridControl != null)
        {
            var documents = GetSelectedDocuments();

            // One document is dragged as itself and several as a dynamically typed list. An empty
            // selection leaves the data unset and the effect None.
            if (documents.Count == 1)
            {
                dragInfo.Data = documents.Cast<object>().First();
            }
            else if (documents.Count > 1)
            {
                dragInfo.Data = TypeUtilities.CreateDynamicallyTypedList(documents);
            }

            if (documents.Count > 0)
            {
                // Holding either Ctrl key also offers the documents' file paths as a FileDrop for
                // other applications and limits the effect to Copy. Otherwise both Copy and Move
                // are allowed.
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) ||
                    Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    additionalData = new[]
                                     {
                                         new DragData
                                         {
                                             Format = DataFormats.FileDrop,
                                             Data   = documents.Distinct().Select(x => documentFacade.GetDocumentPath(x)).ToArray()
                                         }
                                     };

                    dragInfo.Effects = DragDropEffects.Copy;
                }
                else
                {
                    dragInfo.Effects = DragDropEffects.Copy | DragDropEffects.Move;
                }
            }
            else
            {
                dragInfo.Effects = DragDropEffects.None;
            }
        }
    }

    private void RaiseDocumentsChanged()
    {
        // Raises DocumentsChanged with empty event arguments, and only when a handler is attached.
        if (DocumentsChanged != null)
        {
            DocumentsChanged(this, new EventArgs());
        }
    }

    #region Torrorix

    private void GetNjFilesCommandExecute()
    {
        // Passes the bound extension, SsnB, client number and end month to the facade, inside a
        // context that is disposed when the call returns.
        using (var dataContext = configurator.Resolve<IBureauDbContext>())
        {
            configurator.Resolve<IDocumentManagerFacade>().GetNjFilesData(dataContext, FileExtensionB.Value, SsnB.Value, ClientNrB.Value, EndMonthB.Value);
        }
    }

    #endregion
    
    /// <summary>
    /// Backing field for Client. Its setter keeps ClientEmailAddress and the checkout view model in
    /// step with it.
    /// </summary>
    private Person client;
}
