/*
 * Builds and drives the document folder tree for one client. It loads the client's document nodes
 * from the database, or takes them from a supplied list, and sorts them with FolderCompare. It
 * then rebuilds a tree of folder item view models by matching parent keys, and nodes that were
 * expanded before stay expanded. Selecting an item copies its path and node into CurrentPathB and
 * CurrentDocumentNodeB and raises TreeViewNodeIsSelectedChanged; each Refresh ends by selecting
 * the given node, the current node or the client's top folder. Folder commands resolve a task or
 * dialog from the configurator and refresh the tree afterwards, and the drag and drop handlers
 * send documents, folders or dropped files to move tasks or the document manager helper.
 */
using Cyvevia.Bureau.Base.Services;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.DbFacades;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.DragDrop;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views;
using Cyvevia.Bureau.Modules.VersionManagerModule.Source.Services.Impl;
using Unity;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.IO;
using Cyvevia.Bureau.Base.Services.Authorization;
using System.Windows.Input;
using System.Windows;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Bureau;
using System.Collections.ObjectModel;
using Cyvevia.Bureau.Base.Services.Authorization.Constants;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    public class DocumentFolderTreeViewVM : ViewModelBase, IDocumentFolderTreeViewVM, IDropTarget, IDragSource
    {
        /// <summary>
        /// Supplies ActiveAdministratorId for document and file moves, plus LoggedInUserId and
        /// CheckAuthorization for the folder template rights check.
        /// </summary>
        private IDocumentManagerModuleAppServicesProxy appServicesProxy;
        private readonly ISetupConfigurator configurator;
        private readonly IDocumentNodeHasCheckedOutContentTask documentNodeHasCheckedOutContentTask;
        /// <summary>
        /// Holds CurrentPathB across the Refresh in AddFolderCommandExecute, because reselecting
        /// during Refresh rewrites CurrentPathB through the selection handler.
        /// </summary>
        private string tempCurrentPath = string.Empty;
        /// <summary>
        /// Flat, sorted list of the client's nodes that RecursePathForDocument turns into the tree;
        /// each Refresh overload replaces it, and while it is null the rebuilt tree stays empty.
        /// </summary>
        private ObservableCollection<DocumentNode> documentNodesList;
        /// <summary>
        /// Resolved only when Base.IAppServices is registered in the container; otherwise it stays
        /// null.
        /// </summary>
        private readonly Base.Modules.DocumentModule.ViewModels.IDocumentManagerHelper documentManagerHelper;
        private readonly IDocumentFolderFacade documentFolderFacade;
        /// <summary>
        /// Backing delegate for the explicit TreeViewNodeIsSelectedChanged accessors, invoked
        /// directly by AfterSelectedFolderTreeViewItem.
        /// </summary>
        private EventHandler<Base.Services.TreeView.Model.TreeViewIsSelectedEventArg> _treeViewNodeIsSelectedChanged;
        /// <summary>
        /// Cache for the ClientFacade property, filled on first use.
        /// </summary>
        private IClientDataFacade clientFacade;

        /// <summary>
        /// Resolves services and creates every bound property and command through the configurator;
        /// commands are bound to this instance's handlers, and RecursePathForDocument later hands
        /// the same command objects to every tree item.
        /// </summary>
        public DocumentFolderTreeViewVM(ISetupConfigurator configurator, IDocumentNodeHasCheckedOutContentTask documentNodeHasCheckedOutContentTask)
        {
            this.configurator = configurator;
            this.documentNodeHasCheckedOutContentTask = documentNodeHasCheckedOutContentTask;
            appServicesProxy = configurator.Resolve<IDocumentManagerModuleAppServicesProxy>();
            documentFolderFacade = configurator.Resolve<IDocumentFolderFacade>();

            // The helper is resolved conditionally because it depends on Base.IAppServices being
            // present in the container.
            if (configurator.Container.IsRegistered(typeof(Base.IAppServices)))
                documentManagerHelper = configurator.Resolve<Base.Modules.DocumentModule.ViewModels.IDocumentManagerHelper>();

            CurrentPathB = configurator.Create<string>();
            UniqueClientIdentifierB = configurator.Create<string>();
            FolderStructureNameB = configurator.Create<string>();
            // ShowTreeCommand gets no canExecute delegate; the other commands pair an execute
            // handler with a canExecute check.
            ShowTreeCommand = configurator.CreateCommand(ShowTreeCommandExecute);
            AddFolderCommand = configurator.CreateCommand(AddFolderCommandExecute, AddFolderCommandcanExecute);
            DeleteFolderCommand = configurator.CreateCommand(DeleteFolderCommandExecute, DeleteFolderCommandCanExecute);
            RenameFolderCommand = configurator.CreateCommand(RenameFolderCommandExecute, RenameFolderCommandCanExecute);
            ManageFolderTemplateCommand = configurator.CreateCommand(ManageFolderTemplateCommandExecute, ManageFolderTemplateCommandCanExecute);
            ConnectToFolderTemplateCommand = configurator.CreateCommand(ConnectToTemplateCommandExecute, ConnectToTemplateCommandCanExecute);
            DisconnectFromFolderTemplateCommand = configurator.CreateCommand(DisconnectFromTemplateCommandExecute, DisconnectFromTemplateCommandCanExecute);

            FolderTreeViewItemsB = configurator.Create<ObservableCollection<IFolderTreeViewItemVM>>();
            // An empty collection is assigned so that GetFolders can call Any() and Clear() on it
            // the first time the tree is built.
            FolderTreeViewItemsB.Value = new ObservableCollection<IFolderTreeViewItemVM>();
            CurrentDocumentNodeB = configurator.Create<DocumentNode>();

            IsButtonsVisibleB = configurator.Create<bool>();
            IsBorderVisibleB = configurator.Create<bool>(true);
            ShowPreviewB = configurator.Create<bool>();
            ShowSelectedNameB = configurator.Create<bool>(true);
            // Mirrors the flag into the template name label: true gives Visible, false gives
            // Collapsed.
            ShowSelectedNameB.After = (oldValue) => { ShowSelectedFolderTemplateNameB.Value = ShowSelectedNameB.Value ? Visibility.Visible : Visibility.Collapsed; };
            ShowManageFolderTemplateB = configurator.Create<Visibility>(Visibility.Hidden);
            // The Hidden initial value is replaced at once: Visible when
            // ShowCreateClientFromTemplate is set, Collapsed otherwise.
            ShowManageFolderTemplateB.Value = ClientModuleVersionSettings.ShowCreateClientFromTemplate ? Visibility.Visible : Visibility.Collapsed;
            ShowSelectedFolderTemplateNameB = configurator.Create<Visibility>();
            // The template name label starts with the same visibility as the template management
            // option.
            ShowSelectedFolderTemplateNameB.Value = ShowManageFolderTemplateB.Value;
            SelectedFolderTreeViewItemB = configurator.Create<IFolderTreeViewItemVM>();
            // Selecting an item, programmatically or by a click on a node (SelectedNode_Event),
            // pushes its path and node into the current values and raises
            // TreeViewNodeIsSelectedChanged.
            SelectedFolderTreeViewItemB.After = (IFolderTreeViewItemVM o) => AfterSelectedFolderTreeViewItem();
        }

        /// <summary>
        /// Assumes the new selection is a non-null item. Path and node are stored before the event
        /// is raised, so subscribers reading CurrentPathB or CurrentDocumentNodeB already see the
        /// new values.
        /// </summary>
        private void AfterSelectedFolderTreeViewItem()
        {
            CurrentPathB.Value = SelectedFolderTreeViewItemB.Value.FullPathB.Value;
            CurrentDocumentNodeB.Value = SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value;

            // The event is raised only when at least one handler is attached.
            if (_treeViewNodeIsSelectedChanged != null)
                _treeViewNodeIsSelectedChanged(this, new Base.Services.TreeView.Model.TreeViewIsSelectedEventArg(SelectedFolderTreeViewItemB.Value.FullPathB.Value, SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value));
        }

        public ICommand ShowTreeCommand { get; set; }
        public ICommand OpenDocumentCommand { get; set; }
        public ICommand AddFolderCommand { get; set; }
        public ICommand DeleteFolderCommand { get; set; }
        public ICommand RenameFolderCommand { get; set; }
        public ICommand ManageFolderTemplateCommand { get; set; }
        public ICommand ConnectToFolderTemplateCommand { get; set; }
        public ICommand DisconnectFromFolderTemplateCommand { get; set; }

        public IBoundProperty<string> CurrentPathB { get; set; }
        public IBoundProperty<IFolderTreeViewItemVM> SelectedFolderTreeViewItemB { get; set; }
        public IBoundProperty<DocumentNode> CurrentDocumentNodeB { get; set; }

        public event EventHandler<Base.Services.TreeView.Model.TreeViewIsSelectedEventArg> TreeViewNodeIsSelectedChanged
        {
            add { _treeViewNodeIsSelectedChanged += value; }
            remove { _treeViewNodeIsSelectedChanged -= value; }
        }

        /// <summary>
        /// Root level items only; each item holds its own children in ChildItemsB, forming the rest
        /// of the tree.
        /// </summary>
        public IBoundProperty<ObservableCollection<IFolderTreeViewItemVM>> FolderTreeViewItemsB { get; set; }

        /// <summary>
        /// Client id kept as a string; it is converted with Convert.ToInt32 for database lookups
        /// and used as a path segment under RootFolderPathForDocumentManager. A null value converts
        /// to 0, while an empty or non-numeric string throws FormatException.
        /// </summary>
        public IBoundProperty<string> UniqueClientIdentifierB { get; set; }
        public IBoundProperty<bool> IsButtonsVisibleB { get; set; }
        public IBoundProperty<bool> IsBorderVisibleB { get; set; }
        /// <summary>
        /// When true, CanChange returns false, which disables the editing commands and drag over,
        /// and new tree items get their context menu hidden.
        /// </summary>
        public IBoundProperty<bool> ShowPreviewB { get; set; }
        public IBoundProperty<bool> ShowSelectedNameB { get; set; }
        public IBoundProperty<bool> AllowDragAndDropB { get; set; }
        public IBoundProperty<string> FolderStructureNameB { get; set; }

        /// <summary>
        /// Checked when Add, Delete, Rename and Drop execute, not in their canExecute checks; the
        /// value is set from outside this class.
        /// </summary>
        public bool IsAuthorizedToEditDocumentFolders { get; set; }
        public IBoundProperty<Visibility> ShowManageFolderTemplateB { get; set; }
        public IBoundProperty<Visibility> ShowSelectedFolderTemplateNameB { get; set; }

        /// <summary>
        /// Reloads from a new database context and rebuilds the tree. The optional node becomes the
        /// current node to select afterwards; with none, the current node is kept.
        /// </summary>
        public void Refresh(DocumentNode documentNode = null)
        {
            using (var context = configurator.Resolve<IBureauDbContext>())
            {
                int clientid = Convert.ToInt32(UniqueClientIdentifierB.Value);

                //Get all document nodes that belongs to the selected client
                documentNodesList = new ObservableCollection<DocumentNode>(context.DocumentNodes
                    .Include(x => x.FiscalYear)
                    .Where(x => x.ClientFk == clientid)
                    .ToList()
                    .OrderBy(x => x, new FolderCompare()));

                // The context stays open during the rebuild because the folder structure name
                // lookup queries it.
                RefreshVMProperties(documentNode, clientid, context);
            }
        }

        /// <summary>
        /// Uses the given nodes instead of querying the database, but still opens a context because
        /// RefreshVMProperties needs one for the folder structure name.
        /// </summary>
        public void Refresh(IEnumerable<DocumentNode> documentNodes, DocumentNode documentNode = null)
        {
            using (var context = configurator.Resolve<IBureauDbContext>())
            {
                int clientid = Convert.ToInt32(UniqueClientIdentifierB.Value);

                //Get all document nodes that belongs to the selected client
                documentNodesList = new ObservableCollection<DocumentNode>(documentNodes.OrderBy(x => x, new FolderCompare()));

                RefreshVMProperties(documentNode, clientid, context);
            }
        }

        /// <summary>
        /// Rebuilds the tree first, then chooses what to select: the passed node, else the current
        /// node, else the client's top folder. For root R and client "42" with no current node, the
        /// path R\42\ParentDocumentFolderName is selected.
        /// </summary>
        private void RefreshVMProperties(DocumentNode documentNode, int clientid, IBureauDbContext context)
        {
            ShowTreeCommandExecute();
            if (documentNode != null)
                CurrentDocumentNodeB.Value = documentNode;

            if (CurrentDocumentNodeB.Value == null)
                SelectPathInTree(Path.Combine(SystemManager.RootFolderPathForDocumentManager, UniqueClientIdentifierB.Value, SystemManager.ParentDocumentFolderName));
            else
                SelectPathInTree(Path.Combine(SystemManager.RootFolderPathForDocumentManager, CurrentDocumentNodeB.Value.Path));

            // The folder structure name is refreshed only when template management is shown.
            if (ShowManageFolderTemplateB.Value == Visibility.Visible)
                FolderStructureNameB.Value = GetCurrentFolderStructureName(clientid, context);
        }

        /// <summary>
        /// Looks up the folder template linked to the client and sets the label visibility as a
        /// side effect. For clientid 0 or less it returns an empty string and leaves visibility
        /// unchanged. A missing client, a missing template key or a missing template gives the "no
        /// folder structure" text with the label Hidden. A found template gives its name, with the
        /// label Visible or Collapsed according to ShowSelectedNameB.
        /// </summary>
        private string GetCurrentFolderStructureName(int clientid, IBureauDbContext context)
        {
            if (clientid > 0)
            {
                Person client = context.People.FirstOrDefault(x => x.Id == clientid);

                if (client != null)
                {
                    if (client.FolderTemplateFk != null)
                    {
                        FolderTemplate folderTemplate = context.FolderTemplates.FirstOrDefault(x => x.Id == client.FolderTemplateFk);

                        if (folderTemplate != null)
                        {
                            ShowSelectedFolderTemplateNameB.Value = ShowSelectedNameB.Value ? Visibility.Visible : Visibility.Collapsed;
                            return folderTemplate.Name;
                        }
                    }
                }

                ShowSelectedFolderTemplateNameB.Value = Visibility.Hidden;
                return ResourcesDocumentManagerModule.No_Folder_Structure_Selected;
            }

            return string.Empty;
        }

        /// <summary>
        /// Depth-first walk that adds the node id of every expanded item, at any depth, into the
        /// shared collection and returns that same collection.
        /// </summary>
        private ObservableCollection<int> GetExpandedDocumentNodeIds(IEnumerable<IFolderTreeViewItemVM> childItems, ObservableCollection<int> expandedDocumentNodeIds)
        {
            // Expanded items at this level are collected first; the recursion below then visits
            // every child, collapsed or not, so an expanded folder under a collapsed parent is
            // remembered too.
            IEnumerable<IFolderTreeViewItemVM> selctedExpanded = childItems.Where(x => x.IsExpandedB.Value);
            foreach (IFolderTreeViewItemVM item in selctedExpanded)
            {
                expandedDocumentNodeIds.Add(item.SelectedDocumentNodeB.Value.Id);
            }

            foreach (IFolderTreeViewItemVM item in childItems)
            {
                GetExpandedDocumentNodeIds(item.ChildItemsB.Value, expandedDocumentNodeIds);
            }

            return expandedDocumentNodeIds;
        }

        /// <summary>
        /// Makes sure the client's folder exists on disk, remembers which nodes were expanded,
        /// clears the current items and builds a fresh tree from documentNodesList;
        /// ShowTreeCommandExecute assigns the returned collection to FolderTreeViewItemsB.
        /// </summary>
        public ObservableCollection<IFolderTreeViewItemVM> GetFolders(string rootPath)
        {
            // Create the top most default folder
            if (!Directory.Exists(rootPath))
            {
                // Directory.CreateDirectory creates every missing parent, so this also creates
                // rootPath. If rootPath already exists, nothing is created here even when the
                // subfolder is missing.
                Directory.CreateDirectory(Path.Combine(rootPath, SystemManager.ParentDocumentFolderName));
            }

            //Expand the nodes that is expanded
            ObservableCollection<int> expandedDocumentNodeIds = new ObservableCollection<int>();
            // Expansion state must be read before Clear, because the old item view models are the
            // only record of it.
            if (FolderTreeViewItemsB.Value.Any())
            {
                expandedDocumentNodeIds = GetExpandedDocumentNodeIds(FolderTreeViewItemsB.Value, expandedDocumentNodeIds);
            }

            //Clear
            FolderTreeViewItemsB.Value.Clear();

            // sub recursive call to get the directories that follow the path.
            var directoriesVm = RecursePathForDocument(parentId: null, childItems: new ObservableCollection<IFolderTreeViewItemVM>(), parentItem: null, expandedDocumentNodeIds: expandedDocumentNodeIds);

            // Construction starts at nodes with no parent; the result is copied into a new
            // collection.
            return new ObservableCollection<IFolderTreeViewItemVM>(directoriesVm);
        }

        void SelectedNode_Event(object sender, EventArgs e)
        {
            // Setting the selection runs AfterSelectedFolderTreeViewItem, which raises
            // TreeViewNodeIsSelectedChanged once.
            SelectedFolderTreeViewItemB.Value = sender as IFolderTreeViewItemVM;
            CurrentPathB.Value = SelectedFolderTreeViewItemB.Value.FullPathB.Value;
            CurrentDocumentNodeB.Value = SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value;
        }

        #region GetFolder

        /// <summary>
        /// For every node whose ParentNodeFk equals parentId, resolves a new item, wires it to this
        /// view model, restores its expansion, appends it to childItems and recurses to fill its
        /// own children. Each call scans the whole node list, and items within a level keep the
        /// FolderCompare order of that list.
        /// </summary>
        private IEnumerable<IFolderTreeViewItemVM> RecursePathForDocument(int? parentId, ObservableCollection<IFolderTreeViewItemVM> childItems, IFolderTreeViewItemVM parentItem, ObservableCollection<int> expandedDocumentNodeIds)
        {
            if (this.documentNodesList != null)
            {
                // Lifted equality on int? makes a null parentId match nodes whose ParentNodeFk is
                // null, which yields the root nodes on the first call.
                IEnumerable<DocumentNode> selected = this.documentNodesList.Where(x => x.ParentNodeFk == parentId);
                foreach (DocumentNode child in selected)
                {
                    IFolderTreeViewItemVM item = configurator.Resolve<IFolderTreeViewItemVM>();
                    item.SetDirAndParent(child, parentItem, this.documentNodesList);
                    // Clicking any item runs SelectedNode_Event here, which updates this view
                    // model's selection.
                    item.NodeIsSelectedEvent += new EventHandler<EventArgs>(SelectedNode_Event);
                    // Every item shares the same command instances, so their canExecute checks
                    // read this view model's selection, not the item they are shown on.
                    item.RenameFolderCommand = RenameFolderCommand;
                    item.DeleteFolderCommand = DeleteFolderCommand;
                    item.AddFolderCommand = AddFolderCommand;
                    item.ConnectToFolderTemplateCommand = ConnectToFolderTemplateCommand;
                    item.DisconnectFromFolderTemplateCommand = DisconnectFromFolderTemplateCommand;
                    // Each item's template context menu follows ShowManageFolderTemplateB at build
                    // time.
                    item.ManageFolderTemplateContextMenuVisibleB.Value = ShowManageFolderTemplateB.Value;

                    // Restores the expansion state recorded before the tree was cleared, matched
                    // by node id.
                    if (expandedDocumentNodeIds.Contains(child.Id))
                        item.IsExpandedB.Value = true;

                    // In preview mode the item's context menu is hidden.
                    if (ShowPreviewB.Value)
                        item.ShowContextMenuVisibleB.Value = Visibility.Hidden;

                    childItems.Add(item);

                    // get the children
                    RecursePathForDocument(parentId: child.Id, childItems: item.ChildItemsB.Value, parentItem: item, expandedDocumentNodeIds: expandedDocumentNodeIds);
                }
            }

            return childItems;
        }

        #endregion GetFolder

        #region CreatDocumentInstance
        /// <summary>
        /// Returns a new item resolved from the configurator, without setting it up.
        /// </summary>
        internal object CreatDocumentInstance(string name, ObservableCollection<IFolderTreeViewItemVM> child, DocumentNode documentNode)
        {
            IFolderTreeViewItemVM instance = configurator.Resolve<IFolderTreeViewItemVM>();

            return instance;
        }

        #endregion CreatDocumentInstance

        #region Select node

        /// <summary>
        /// Expands and selects the item whose full path matches; nothing happens when the tree is
        /// empty or no item matches.
        /// </summary>
        private void SelectPathInTree(string selectedPath)
        {
            if (FolderTreeViewItemsB.Value != null && FolderTreeViewItemsB.Value.Any())
            {
                IFolderTreeViewItemVM currentItem = FindFolderTreeViewItemVM(selectedPath, FolderTreeViewItemsB.Value);
                if (currentItem != null)
                {
                    currentItem.IsExpandedB.Value = true;
                    currentItem.IsSelectedB.Value = true;
                }
            }
        }

        /// <summary>
        /// Pre-order search: an item is compared before its children and the first match is
        /// returned; null means no match anywhere below the given items.
        /// </summary>
        private IFolderTreeViewItemVM FindFolderTreeViewItemVM(string selectedPath, IEnumerable<IFolderTreeViewItemVM> items)
        {
            IFolderTreeViewItemVM item = null;
            if (items != null)
            {
                foreach (var i in items)
                {
                    if (i.FullPathB != null && ArePathsTheSame(i.FullPathB.Value, selectedPath))
                        return i;

                    item = FindFolderTreeViewItemVM(selectedPath, i.ChildItemsB.Value);
                    if (item != null)
                        return item;
                }
            }

            return item;
        }

        /// <summary>
        /// Normalises both paths with Path.GetFullPath, trims trailing separators and compares
        /// case-insensitively. For example "C:\Docs\42\" and "c:\docs\42" are treated as the same
        /// path. A null on either side gives false.
        /// </summary>
        private bool ArePathsTheSame(string path1, string path2)
        {
            if (path1 != null && path2 != null)
            {
                // GetFullPath resolves relative paths against the process's current directory and
                // collapses segments such as "..".
                var path1Full = Path.GetFullPath(path1);
                path1Full = path1Full.TrimEnd(Path.DirectorySeparatorChar);

                var path2Full = Path.GetFullPath(path2);
                path2Full = path2Full.TrimEnd(Path.DirectorySeparatorChar);

                var equal = String.Compare(path1Full, path2Full, StringComparison.InvariantCultureIgnoreCase) == 0;
                if (equal)
                    return true;
            }

            return false;
        }

        #endregion Select node

        #region MoveFile

        /// <summary>
        /// Moves one document to the destination node and folder for the current client on behalf
        /// of the active administrator, then rebuilds the whole tree. Argument, security and IO
        /// errors are shown in a message box; other exceptions propagate to the caller.
        /// </summary>
        public void MoveFile(Document dragedFileInfo, DocumentNode desitinationDocumentNode, string fullPath)
        {
            try
            {
                var moveDocumentTask = configurator.Resolve<IMoveDocumentTask>();
                moveDocumentTask.Do(dragedFileInfo, desitinationDocumentNode, fullPath, Convert.ToInt32(UniqueClientIdentifierB.Value), appServicesProxy.ActiveAdministratorId.Value);

                //Refresh the treeview.
                Refresh();
            }
            catch (ArgumentNullException e)
            {
                DialogProvider.MessageBox.Ok.Show(e.Message);
            }
            catch (System.Security.SecurityException e)
            {
                DialogProvider.MessageBox.Ok.Show(e.Message);
            }
            catch (ArgumentException e)
            {
                DialogProvider.MessageBox.Ok.Show(e.Message);
            }
            catch (IOException e)
            {
                DialogProvider.MessageBox.Ok.Show(e.Message);
            }
        }

        #endregion MoveFile

        #region AddFolderCommand

        /// <summary>
        /// Enabled only outside preview mode, and only when a client id and a current node are both
        /// set.
        /// </summary>
        private bool AddFolderCommandcanExecute()
        {
            if (!CanChange()) return false;
            if (UniqueClientIdentifierB != null && CurrentDocumentNodeB != null && UniqueClientIdentifierB.Value != null && CurrentDocumentNodeB.Value != null)
                return true;

            return false;
        }

        /// <summary>
        /// Shared gate for editing: returns false in preview mode, true otherwise.
        /// </summary>
        private bool CanChange()
        {
            if (ShowPreviewB.Value)
                return false;
            return true;
        }

        /// <summary>
        /// Checks authorization, then runs the new folder task for the selected folder. When the
        /// dialog reports OK, it refreshes and reselects the parent folder that was current before.
        /// </summary>
        private void AddFolderCommandExecute()
        {
            if (!IsAuthorizedToEditDocumentFolders)
            {
                DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.You_Do_Not_Have_Permission_To_Perform_This, ResourcesDocumentManagerModule.Missing_Authorization, DialogServiceIconEnum.Error);
                return;
            }
            if (SelectedFolderTreeViewItemB.Value != null)
            {
                // Saved here because Refresh reselects items, which overwrites CurrentPathB; it is
                // written back after the refresh.
                tempCurrentPath = CurrentPathB.Value;

                var addNewDocumentNodeTask = configurator.Resolve<IAddNewDocumentNodeTask>();
                // Passes the client id, the parent folder path, the parent node and that node's
                // path without the client id; the new folder goes under the current node.
                addNewDocumentNodeTask.Do(UniqueClientIdentifierB.Value, CurrentPathB.Value, CurrentDocumentNodeB.Value, CurrentDocumentNodeB.Value.RelativePathWithoutClientId);

                // When the dialog is cancelled, the tree is left as it is.
                if (addNewDocumentNodeTask.NewFolderDialogVM.OkClicked)
                {
                    //Refresh the treeview, and looad datagrid.
                    Refresh();

                    CurrentPathB.Value = tempCurrentPath;

                    //Select the folder
                    SelectPathInTree(CurrentPathB.Value);
                }
            }
            else
            {
                DialogProvider.MessageBox.Ok.Show(string.Format(ResourcesDocumentManagerModule.Select_Folder), ResourcesDocumentManagerModule.Create_New_Folder, DialogServiceIconEnum.Info);
            }
        }

        #endregion AddFolderCommand

        #region Delete node/folder

        /// <summary>
        /// Disabled in preview mode, for system-defined or template nodes, when the current path is
        /// empty or is the client's top folder, and when the node has checked-out content.
        /// </summary>
        public bool DeleteFolderCommandCanExecute()
        {
            if (!CanChange()) return false;

            if (SelectedFolderTreeViewItemB.Value != null && UniqueClientIdentifierB != null && SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB != null)
            {
                if (UniqueClientIdentifierB.Value != null && SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value != null)
                {
                    //skip root folder in tree - don't show button
                    if (SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value.IsSystemDefined || SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value.IsFolderTemplate)
                        return false;

                    // For root R and client "42" this is R\42\ParentDocumentFolderName; it is
                    // compared by plain string equality, so case and trailing separators count,
                    // unlike in ArePathsTheSame.
                    string parentArchive = Path.Combine(SystemManager.RootFolderPathForDocumentManager, UniqueClientIdentifierB.Value, SystemManager.ParentDocumentFolderName);

                    if (String.IsNullOrEmpty(CurrentPathB.Value) || CurrentPathB.Value == parentArchive)
                        return false;
                }

                bool containsCheckedOutContent = documentNodeHasCheckedOutContentTask.Get(SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value);
                if (containsCheckedOutContent == true)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Steps run in order: authorization, refusal when the node holds documents, refusal when
        /// the facade reports orphaned files in the folder, user confirmation, then the delete and
        /// a refresh that selects the parent folder.
        /// </summary>
        private void DeleteFolderCommandExecute()
        {
            if (!IsAuthorizedToEditDocumentFolders)
            {
                DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.You_Do_Not_Have_Permission_To_Perform_This, ResourcesDocumentManagerModule.Missing_Authorization, DialogServiceIconEnum.Warning);
                return;
            }

            // Remove the directory on the application.
            var documentFolderDbFacade = configurator.Resolve<IDocumentFolderDbFacade>();
            // A folder with documents is never deleted; the user is told and nothing changes.
            bool containsDocument = documentFolderFacade.CheckIfDocumentNodeHasDocuments(CurrentDocumentNodeB.Value.Id);
            if (containsDocument)
            {
                DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.Files_Exits_In_Folder_Therefore_It_Cannot_be_Deleted, ResourcesDocumentManagerModule.Delete, DialogServiceIconEnum.Info);
                return;
            }

            if (!containsDocument)
            {
                // The facade checks the folder path and reports any orphaned files; a true result
                // stops the delete.
                bool orphanedFilesExist = documentFolderFacade.CheckAndShowIfFolderContainsOrphanedFiles(CurrentDocumentNodeB.Value.Path);
                if (orphanedFilesExist)
                    return;
            }

            string message = string.Format(ResourcesDocumentManagerModule.Do_You_Want_To_Delete_The_Folder, CurrentDocumentNodeB.Value.RelativePathWithoutClientId);
            var confirmDelete = DialogProvider.MessageBox.YesNo.Show(message, ResourcesDocumentManagerModule.Delete_Folder,
                        DialogProvider.MessageBox.YesNoDialogResult.Yes, DialogServiceIconEnum.No);

            if (confirmDelete == Cyvevia.Base.Services.DialogService.DialogProvider.MessageBox.YesNoDialogResult.Yes)
            {
                try
                {
                    // The parent is looked up before the delete so Refresh can select it
                    // afterwards; a root node has no ParentNodeFk and leaves it null.
                    DocumentNode parentItem = null;
                    if (CurrentDocumentNodeB.Value.ParentNodeFk.HasValue)
                        parentItem = documentFolderDbFacade.GetDocumentNodeById(CurrentDocumentNodeB.Value.ParentNodeFk.Value);

                    using (var context = configurator.Resolve<IBureauDbContext>())
                    {
                        // deleteFromFile is true, so the facade is asked to remove the folder from
                        // disk as well as from the database.
                        documentFolderFacade.DeleteDocumentNode(context, CurrentDocumentNodeB.Value.Id, deleteFromFile: true);
                    }

                    // select the current path again
                    CurrentDocumentNodeB.Value = null;
                    Refresh(parentItem);//Load datagrid.
                }
                catch (Exception ex)
                {
                    // Any failure during lookup, delete or refresh is shown to the user instead of
                    // propagating.
                    DialogProvider.MessageBox.Ok.Show(ex.Message, ResourcesDocumentManagerModule.Delete_Folder, DialogServiceIconEnum.Info);
                }
            }
        }

        #endregion Delete node/folder

        #region RenameFolderCommand

        /// <summary>
        /// Disabled in preview mode, for system-defined or template nodes, and when the selected
        /// node has checked-out content.
        /// </summary>
        public bool RenameFolderCommandCanExecute()
        {
            if (!CanChange()) return false;
            if (UniqueClientIdentifierB != null && SelectedFolderTreeViewItemB.Value?.SelectedDocumentNodeB != null && UniqueClientIdentifierB.Value != null && SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value != null)
            {
                if (SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value.IsSystemDefined || SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value.IsFolderTemplate)
                    return false;

                bool containsCheckedOutContent = documentNodeHasCheckedOutContentTask.Get(SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value);
                if (containsCheckedOutContent == true)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checks authorization, makes sure the current folder exists on disk, then runs the rename
        /// task with the node's current name. When the dialog reports OK, the renamed node becomes
        /// current so Refresh reselects it under its new path.
        /// </summary>
        public void RenameFolderCommandExecute()
        {
            if (!IsAuthorizedToEditDocumentFolders)
            {
                DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.You_Do_Not_Have_Permission_To_Perform_This, ResourcesDocumentManagerModule.Missing_Authorization, DialogServiceIconEnum.Warning);
                return;
            }

            // A missing folder on disk is created before the rename task runs.
            if (CurrentPathB.Value != null && CurrentPathB != null && !Directory.Exists(CurrentPathB.Value))
            {
                Directory.CreateDirectory(CurrentPathB.Value);
            }

            var renameArchiveFolderTask = configurator.Resolve<IRenameArchiveFolderTask>();
            renameArchiveFolderTask.Do(CurrentDocumentNodeB.Value.NodeName, string.Empty, CurrentDocumentNodeB.Value);

            if (renameArchiveFolderTask.RenameFolderDialogVM.OkClicked)
            {
                CurrentDocumentNodeB.Value = renameArchiveFolderTask.RenameFolderDialogVM.DocumentNodeB.Value;
                Refresh();
            }
        }

        #endregion RenameFolderCommand

        #region ManageFolderTemplateCommand

        /// <summary>
        /// Resolves the client facade on first access and reuses it afterwards.
        /// </summary>
        private IClientDataFacade ClientFacade
        {
            get
            {
                return clientFacade ?? (clientFacade = LoadClientFacade());
            }
        }

        private IClientDataFacade LoadClientFacade()
        {
            return configurator.Resolve<IClientDataFacade>();
        }

        /// <summary>
        /// Opens the folder template dialog for a saved client, after the rights check. A client id
        /// of 0 or less means the client is unsaved, and only a message is shown. A save refreshes
        /// the tree, which also updates FolderStructureNameB.
        /// </summary>
        public void ManageFolderTemplateCommandExecute()
        {
            bool authorized = IsAuthorizedToManageFolderTemplate();

            if (!authorized)
            {
                DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.You_Are_Not_Authorized_To_Connect_Folder_structure_To_Client, ResourcesDocumentManagerModule.Missing_Authorization, DialogServiceIconEnum.Warning);
                return;
            }

            IManageFolderTemplateOnClientVM manageFolder = configurator.Resolve<IManageFolderTemplateOnClientVM>();

            int clientId = Convert.ToInt32(UniqueClientIdentifierB.Value);
            if (clientId > 0)
            {
                manageFolder.ClientId = clientId;
                // The dialog is fixed at 300 by 200 and cannot be resized.
                var dialogOptions = new DialogOptions()
                {
                    DialogTitle = ResourcesDocumentManagerModule.Select_The_Folder_Structure_For_Client,
                    AllowResize = false,
                    DialogSize = new Size(300, 200)
                };
                DialogProvider.ShowDialogDefault.ShowDialog<ManageFolderTemplateOnClientView>(manageFolder, dialogOptions);

                if (manageFolder.SaveClicked)
                {
                    Refresh();
                }
            }
            else
            {
                DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.Client_Has_To_Be_Saved_To_The_Folder_Structure_To_Be_Applied, ResourcesDocumentManagerModule.Save_Client, DialogServiceIconEnum.Warning);
            }
        }

        /// <summary>
        /// Grants access in two ways: the own-clients right when CheckIfClientExists returns true
        /// for this client and the logged-in user, or else the all-clients right. A client id of 0
        /// or less is always refused. For example, a user with only the own-clients right is
        /// refused when the client check returns false.
        /// </summary>
        private bool IsAuthorizedToManageFolderTemplate()
        {
            int clientId = Convert.ToInt32(UniqueClientIdentifierB.Value);
            var loggedInUserId = appServicesProxy.LoggedInUserId;

            if (clientId > 0)
            {
                if (ClientFacade.CheckIfClientExists(clientId, loggedInUserId) && appServicesProxy.CheckAuthorization(ConstantsForClient.AuthAdministrateFolderTemplateOnOwnClients))
                    return true;

                return appServicesProxy.CheckAuthorization(ConstantsForClient.AuthAdministrateFolderTemplateOnAllClients);
            }

            return false;
        }

        /// <summary>
        /// Only preview mode disables template management.
        /// </summary>
        public bool ManageFolderTemplateCommandCanExecute()
        {
            if (!CanChange()) return false;
            return true;
        }

        #endregion ManageFolderTemplateCommand

        #region ConnectFolderTemplateCommandTask

        /// <summary>
        /// Disabled in preview mode and for nodes that are system-defined or already template
        /// nodes.
        /// </summary>
        private bool ConnectToTemplateCommandCanExecute()
        {
            if (!CanChange()) return false;
            if (UniqueClientIdentifierB != null && CurrentDocumentNodeB != null && UniqueClientIdentifierB.Value != null && SelectedFolderTreeViewItemB.Value?.SelectedDocumentNodeB.Value != null)
            {
                if (SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value.IsSystemDefined || SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value.IsFolderTemplate)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Connects the current node, which the selection handler keeps in step with the selected
        /// item. Success refreshes the tree; failure tells the user the folder is not in the
        /// client's folder structure.
        /// </summary>
        private void ConnectToTemplateCommandExecute()
        {
            if (SelectedFolderTreeViewItemB.Value != null)
            {
                var connectTask = configurator.Resolve<Cyvevia.Bureau.Base.Modules.FolderTemplate.IConnectDocumentNodeToTemplateTask>();
                bool connectResult = connectTask.Do(CurrentDocumentNodeB.Value);

                if (connectResult)
                {
                    Refresh();
                    return;
                }
                else
                {
                    DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.Folder_Is_Not_Included_In_The_Folder_Structure_For_Selected_Client, ResourcesDocumentManagerModule.Could_Not_Connect_To_The_Folder_Structure, DialogServiceIconEnum.Info);
                    return;
                }
            }
            else
            {
                DialogProvider.MessageBox.Ok.Show(string.Format(ResourcesDocumentManagerModule.Select_Folder), ResourcesDocumentManagerModule.Create_New_Folder, DialogServiceIconEnum.Info);
            }
        }

        #endregion ConnectFolderTemplateCommandTask

        #region DisconnectFromFolderTemplateCommand

        /// <summary>
        /// Reverse of the connect check: enabled only for template nodes that are not
        /// system-defined.
        /// </summary>
        private bool DisconnectFromTemplateCommandCanExecute()
        {
            if (UniqueClientIdentifierB != null && SelectedFolderTreeViewItemB.Value?.SelectedDocumentNodeB != null && UniqueClientIdentifierB.Value != null && SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value != null)
            {
                if (SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value.IsSystemDefined || !SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value.IsFolderTemplate)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Disconnects the current node from its template and refreshes; the task result is not
        /// checked.
        /// </summary>
        private void DisconnectFromTemplateCommandExecute()
        {
            if (SelectedFolderTreeViewItemB.Value != null)
            {
                var disconnectTask = configurator.Resolve<Cyvevia.Bureau.Base.Modules.FolderTemplate.IDisconnectDocumentNodeFromTemplateTask>();
                disconnectTask.Do(CurrentDocumentNodeB.Value);

                Refresh();
                return;

            }
            else
            {
                DialogProvider.MessageBox.Ok.Show(string.Format(ResourcesDocumentManagerModule.Select_Folder), ResourcesDocumentManagerModule.Create_New_Folder, DialogServiceIconEnum.Info);
            }
        }

        #endregion DisconnectFromFolderTemplateCommand

        #region GettingTreeViewStructure

        /// <summary>
        /// Rebuilds the tree for the client folder R\clientId. With no client id it does nothing.
        /// Any exception, including a failure to create the folder on disk, is shown in a message
        /// box rather than thrown, so RefreshVMProperties still goes on to selection.
        /// </summary>
        public void ShowTreeCommandExecute()
        {
            try
            {
                if (!string.IsNullOrEmpty(UniqueClientIdentifierB.Value))
                {
                    // get the directories and subdirectories
                    FolderTreeViewItemsB.Value = GetFolders(Path.Combine(SystemManager.RootFolderPathForDocumentManager, UniqueClientIdentifierB.Value));

                }
            }
            catch (Exception ex)
            {
                DialogProvider.MessageBox.Ok.Show(ex.Message, ResourcesDocumentManagerModule.ShowTreeCommand, DialogServiceIconEnum.Info);
            }
        }

        #endregion GettingTreeViewStructure

        #region DragDrop
        /// <summary>
        /// Allows a drop in three cases: moving a tree folder, moving documents, or copying files
        /// dragged in from outside. Nothing is allowed in preview mode or when the target is not a
        /// FolderTreeViewItemVM. In any other case the effects are left unset.
        /// </summary>
        public void DragOver(DropInfo dropInfo)
        {
            if (!CanChange())
                return;

            if (!(dropInfo.TargetItem is FolderTreeViewItemVM))
                return;

            var treeViewItemsDestination = (FolderTreeViewItemVM)dropInfo.TargetItem;
            var dataSourceNode = dropInfo.Data as FolderTreeViewItemVM;
            List<Document> dataDocuments = new List<Document>();

            if (dropInfo.Data is Document)
            {
                dataDocuments.Add((Document)dropInfo.Data);
            }
            else if (dropInfo.Data is IEnumerable<Document>)
            {
                dataDocuments.AddRange((IEnumerable<Document>)dropInfo.Data);
            }

            // A folder move needs a source that has a parent and is not system-defined or a
            // template node. The target must have a parent, be system-defined or be a template
            // node. The paths must differ, the target must not already be the source's parent or
            // lie inside the source's own subtree, and the source must have no checked-out
            // content.
            if (dataSourceNode != null
                && dataSourceNode.ParentB.Value != null
                && !dataSourceNode.SelectedDocumentNodeB.Value.IsSystemDefined && !dataSourceNode.SelectedDocumentNodeB.Value.IsFolderTemplate
                && (treeViewItemsDestination.SelectedDocumentNodeB.Value.ParentNodeFk != null || treeViewItemsDestination.SelectedDocumentNodeB.Value.IsSystemDefined || treeViewItemsDestination.SelectedDocumentNodeB.Value.IsFolderTemplate)
                && dataSourceNode.FullPathB.Value != treeViewItemsDestination.FullPathB.Value
                && dataSourceNode.ParentB.Value != treeViewItemsDestination
                && !IsMoveIntoItself(dataSourceNode, treeViewItemsDestination)
                && !documentNodeHasCheckedOutContentTask.Get(dataSourceNode.SelectedDocumentNodeB.Value)
                )
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Move;
            }
            else if (dataDocuments.Any()
                && !dataDocuments.Any(x => x.IsCheckedOut)
                && dataDocuments.All(x => x.DocumentNodeFk != treeViewItemsDestination.SelectedDocumentNodeB.Value.Id))
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Move;
            }
            else if (dropInfo.Data is DataObject && ((DataObject)dropInfo.Data).ContainsFileDropList())
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Walks up from the destination through its parents; reaching the dragged item gives true,
        /// running out of parents gives false. Dragging A onto A\B finds A as B's parent and is
        /// refused.
        /// </summary>
        bool IsMoveIntoItself(IFolderTreeViewItemVM item, IFolderTreeViewItemVM destination)
        {
            if (destination == item)
                return true;

            if (destination == null)
                return false;

            return IsMoveIntoItself(item, destination.ParentB.Value); ;
        }

        /// <summary>
        /// Checks authorization, ignores drops on nodes flagged by the helper's node check, then
        /// handles documents, folders or dropped files in that order of precedence.
        /// </summary>
        public void Drop(DropInfo dropInfo)
        {
            if (!IsAuthorizedToEditDocumentFolders)
            {
                DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.You_Do_Not_Have_Permission_To_Perform_This, ResourcesDocumentManagerModule.Missing_Authorization, DialogServiceIconEnum.Warning);
                return;
            }
            var treeViewItemsDestination = dropInfo.TargetItem as FolderTreeViewItemVM;
            var dataSourceNode = dropInfo.Data as FolderTreeViewItemVM;
            var dataDocument = dropInfo.Data as Document;
            List<Document> dataDocuments = new List<Document>();

            if (treeViewItemsDestination != null && treeViewItemsDestination.SelectedDocumentNodeB.Value != null)
            {
                // When the helper's node check reports true for the target node, the drop is
                // ignored.
                if (documentManagerHelper.IsPenneoNodeOrSubNode(treeViewItemsDestination.SelectedDocumentNodeB.Value))
                    return;
            }

            if (dataDocument != null)
            {
                dataDocuments.Add(dataDocument);
            }
            else
            {
                var dataDocumentList = dropInfo.Data as IEnumerable<Document>;
                if (dataDocumentList != null)
                {
                    dataDocuments.AddRange(dataDocumentList);
                }
            }

            // Is it a document being dragged?
            if (dataDocuments.Any() && treeViewItemsDestination != null &&
                dataDocuments.All(x => x.DocumentNodeFk != treeViewItemsDestination.SelectedDocumentNodeB.Value.Id))
            {
                // Each document goes through MoveFile on its own, so dropping three documents
                // moves and refreshes three times.
                foreach (Document file in dataDocuments)
                    MoveFile(file, treeViewItemsDestination.SelectedDocumentNodeB.Value, treeViewItemsDestination.FullPathB.Value);
            }
            // Or a tree view node (folder) being dragged?
            else if (dataSourceNode != null)
            {
                var moveNodeTask = configurator.Resolve<IMoveDocumentNodeTask>();
                // The source's old parent is captured before the move so the refresh selects it
                // afterwards.
                DocumentNode parentDocumentNode = null;

                if (dataSourceNode.ParentB != null && dataSourceNode.ParentB.Value != null &&
                    dataSourceNode.ParentB.Value.SelectedDocumentNodeB != null &&
                    dataSourceNode.ParentB.Value.SelectedDocumentNodeB.Value != null)
                {
                    parentDocumentNode = dataSourceNode.ParentB.Value.SelectedDocumentNodeB.Value;
                }

                // The tree is refreshed only when the move task reports a successful update.
                bool dbUpdateResult = moveNodeTask.Do(dataSourceNode, treeViewItemsDestination);

                if (dbUpdateResult)
                {
                    Refresh(parentDocumentNode);
                    return;
                }
            }
            else if (dropInfo.Data is DataObject && ((DataObject)dropInfo.Data).ContainsFileDropList())
            {
                // The helper stores the dropped files under the target folder for the current
                // client and active administrator and returns the node that the refresh then
                // selects.
                DocumentNode newDocumentNode = documentManagerHelper.ProcessAllFilesDropData(dropInfo, treeViewItemsDestination.FullPathB.Value, Convert.ToInt32(UniqueClientIdentifierB.Value), treeViewItemsDestination.SelectedDocumentNodeB.Value, appServicesProxy.ActiveAdministratorId.Value);
                Refresh(newDocumentNode);
            }
        }

        /// <summary>
        /// Starts a drag of the tree's currently selected item, not necessarily the item under the
        /// pointer. If the source is not a TreeView or nothing is selected, no data is set.
        /// </summary>
        public void StartDrag(DragInfo dragInfo, out IEnumerable<DragData> additionalData)
        {
            additionalData = null;
            var dragSource = dragInfo.VisualSource as System.Windows.Controls.TreeView;
            var selectedNode = dragSource?.SelectedValue as FolderTreeViewItemVM;
            if (dragSource != null && selectedNode != null)
            {
                dragInfo.Data = selectedNode;

                // With either Ctrl key held, the folder path is also offered as FileDrop data and
                // the effect is Copy; otherwise the drag is a Move.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    additionalData = new[]
                    {
                        new DragData
                        {
                            Format = DataFormats.FileDrop,
                            Data = new[] {selectedNode.FullPathB.Value}
                        }
                    };
                    dragInfo.Effects = DragDropEffects.Copy;
                }
                else
                    dragInfo.Effects = DragDropEffects.Move;
            }
        }
        #endregion

        /// <summary>
        /// Orders sibling folders: non-system nodes come before system-defined ones. Within the
        /// same group, nodes with a fiscal year come first, newest start date first. Ties, and
        /// pairs with no fiscal year, are ordered by name, ignoring case in the current culture.
        /// </summary>
        private class FolderCompare : IComparer<DocumentNode>
        {
            /// <summary>
            /// Return values follow the IComparer contract: negative sorts x first, zero keeps them
            /// equal, positive sorts y first.
            /// </summary>
            private const int X_LESS_THAN_Y = -1;
            private const int X_EQUAL_TO_Y = 0;
            private const int X_GREATER_THAN_Y = 1;

            public int Compare(DocumentNode x, DocumentNode y)
            {
                int Comparison = X_EQUAL_TO_Y;

                if (x.IsSystemDefined && !y.IsSystemDefined)
                {
                    Comparison = X_GREATER_THAN_Y;
                }
                else if (!x.IsSystemDefined && y.IsSystemDefined)
                {
                    Comparison = X_LESS_THAN_Y;
                }
                else
                {
                    if (x.FiscalYear == null && y.FiscalYear != null)
                    {
                        Comparison = X_GREATER_THAN_Y;
                    }
                    else if (x.FiscalYear != null && y.FiscalYear == null)
                    {
                        Comparison = X_LESS_THAN_Y;
                    }
                    else if (x.FiscalYear != null && y.FiscalYear != null)
                    {
                        // The arguments are swapped so that a later start date sorts first; a year
                        // starting later than another comes before it.
                        Comparison = DateTime.Compare(y.FiscalYear.StartDate, x.FiscalYear.StartDate);
                    }

                    if (Comparison == X_EQUAL_TO_Y)
                    {
                        // For example, "archive" sorts before "Budget", because case is ignored.
                        Comparison = StringComparer.CurrentCultureIgnoreCase.Compare(x.NodeName, y.NodeName);
                    }
                }

                return Comparison;
            }
        }
    }
}
