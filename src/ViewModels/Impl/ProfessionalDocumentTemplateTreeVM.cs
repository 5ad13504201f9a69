/*
 * Builds and refreshes the document template tree shown by the view, switching between a nested
 * folder tree and a flat, name-filtered list of files. Refresh loads the full tree from the tree
 * service into documentNodesList. It then either rebuilds item view models from the first node
 * through GetFolders and RecursePathForDocument, or flattens the matching files through
 * MakeSearch. Every item view model it creates is wired to SelectedNode_Event, which stores the
 * picked item. The After hook on that selection copies the item's path and node into the bound
 * properties and raises TreeViewNodeIsSelectedChanged. Expanded folders are remembered by node Id
 * across a tree rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvevia.Bureau.Base;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    public class ProfessionalDocumentTemplateTreeVM : ViewModelBase, IProfessionalDocumentTemplateTreeVM
    {
        private readonly IAppServices appServices;
        private readonly IProfessionalDocumentTreeService _professionalDocumentTreeService;
        private readonly ISetupConfigurator configurator;

        /// <summary>
        /// Nodes from the last Refresh: the whole tree in tree mode, the flat matches in search
        /// mode. GetFolders and RecursePathForDocument read it, and it is handed to every item view
        /// model through SetDirAndParent, so Refresh must set it before GetFolders runs.
        /// </summary>
        private ObservableCollection<ProfessionalDocumentTreeItem> documentNodesList;

        public ProfessionalDocumentTemplateTreeVM(ISetupConfigurator configurator)
            : base()
        {
            this.configurator = configurator;
            appServices = configurator.Resolve<IAppServices>();

            _professionalDocumentTreeService = configurator.Resolve<IProfessionalDocumentTreeService>();

            CurrentPathB = configurator.Create<string>();
            UniqueClientIdentifierB = configurator.Create<string>();
            FolderStructureNameB = configurator.Create<string>();
            FolderTreeViewItemsB = configurator.Create<ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM>>();
            // Starts with an empty collection so the first GetFolders call finds nothing to scan
            // for expanded nodes and has a collection to clear.
            FolderTreeViewItemsB.Value = new ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM>();
            CurrentDocumentNodeB = configurator.Create<ProfessionalDocumentTreeItem>();
            IsButtonsVisibleB = configurator.Create<bool>();
            IsBorderVisibleB = configurator.Create<bool>(true);
            ShowSelectedNameB = configurator.Create<bool>(true);

            // The tree view is shown and the list view hidden until a search is made; Refresh
            // flips both together.
            TreeViewVisible = configurator.Create<bool>(true);
            ListViewVisible = configurator.Create<bool>(false);
            SelectedFolderTreeViewItemB = configurator.Create<IProfessionalDocumentTemplateTreeViewItemVM>();
            // Selection changes from SelectedNode_Event are routed into
            // AfterSelectedFolderTreeViewItem through this After hook.
            SelectedFolderTreeViewItemB.After = o =>
            {
                AfterSelectedFolderTreeViewItem();
            };
        }

        /// <summary>
        /// Needs a non-null selection, since it reads FullPathB and SelectedDocumentNodeB from it
        /// without a check.
        /// </summary>
        private void AfterSelectedFolderTreeViewItem()
        {
            CurrentPathB.Value = SelectedFolderTreeViewItemB.Value.FullPathB.Value;
            CurrentDocumentNodeB.Value = SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value;

            // The event is raised only when a handler is attached, and it carries the same path
            // and node just stored.
            if (TreeViewNodeIsSelectedChanged != null)
            {
                TreeViewNodeIsSelectedChanged(this,
                    new ProfessionalDocumentTreeViewIsSelectedEventArg(SelectedFolderTreeViewItemB.Value.FullPathB.Value, SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value));
            }
        }

        public ICommand OpenDocumentCommand { get; set; }
        public IBoundProperty<string> CurrentPathB { get; set; }
        public IBoundProperty<IProfessionalDocumentTemplateTreeViewItemVM> SelectedFolderTreeViewItemB { get; set; }
        public IBoundProperty<ProfessionalDocumentTreeItem> CurrentDocumentNodeB { get; set; }

        public event EventHandler<ProfessionalDocumentTreeViewIsSelectedEventArg> TreeViewNodeIsSelectedChanged;
        public IBoundProperty<ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM>> FolderTreeViewItemsB { get; set; }
        public IBoundProperty<string> UniqueClientIdentifierB { get; set; }
        public IBoundProperty<bool> IsButtonsVisibleB { get; set; }
        public IBoundProperty<bool> IsBorderVisibleB { get; set; }
        public IBoundProperty<bool> ShowSelectedNameB { get; set; }
        public IBoundProperty<bool> TreeViewVisible { get; set; }
        public IBoundProperty<bool> ListViewVisible { get; set; }
        public IBoundProperty<bool> AllowDragAndDropB { get; set; }
        public IBoundProperty<string> FolderStructureNameB { get; set; }

        /// <summary>
        /// A null searchString rebuilds the folder tree; any other value, even an empty one, shows
        /// a flat list of matching files. documentNode, if given, becomes the current node, but in
        /// search mode only when it is among the matches.
        /// </summary>
        public async Task Refresh(ProfessionalDocumentTreeItem documentNode = null, string searchString = null)
        {
            try
            {
                // Exactly one of the two views is visible, chosen by whether a search string was
                // passed.
                TreeViewVisible.Value = searchString == null;
                ListViewVisible.Value = searchString != null;

                List<ProfessionalDocumentTreeItem> allNodes = await _professionalDocumentTreeService.GetTree();

                if (searchString != null)
                {
                    allNodes = MakeSearch(searchString, allNodes);

                    // Matches are ordered by file name with string.CompareTo; a list of zero or
                    // one item needs no sort.
                    if (allNodes.Count > 1)
                    {
                        allNodes.Sort((x, y) =>
                        {
                            return x.Current.FileName.CompareTo(y.Current.FileName);
                        });
                    }

                    // A node that is not among the results is dropped, so CurrentDocumentNodeB
                    // keeps its previous value instead of pointing at a hidden file.
                    if (documentNode != null)
                    {
                        if (!allNodes.Contains(documentNode))
                        {
                            documentNode = null;
                        }
                    }

                    documentNodesList = new ObservableCollection<ProfessionalDocumentTreeItem>(allNodes);

                    var childItems = new ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM>();

                    foreach (ProfessionalDocumentTreeItem dir in documentNodesList)
                    {
                        IProfessionalDocumentTemplateTreeViewItemVM item = configurator.Resolve<IProfessionalDocumentTemplateTreeViewItemVM>();
                        // Search results are top-level items with no parent view model, one per
                        // matching file.
                        item.SetDirAndParent(dir, null, documentNodesList);
                        item.NodeIsSelectedEvent += SelectedNode_Event;
                        childItems.Add(item);
                    }

                    FolderTreeViewItemsB.Value = childItems;
                }
                else
                {
                    // Tree mode keeps the full tree, and GetFolders rebuilds the view items from
                    // its first node.
                    documentNodesList = new ObservableCollection<ProfessionalDocumentTreeItem>(allNodes);
                    FolderTreeViewItemsB.Value = GetFolders();
                }

                // Applies to both modes; with no node given, the current node is left as it was.
                if (documentNode != null)
                {
                    CurrentDocumentNodeB.Value = documentNode;
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading or building, including one from the tree service, is
                // shown to the user as a message box and not rethrown.
                DialogProvider.MessageBox.Ok.Show(
                    ex.Message,
                    ResourcesDocumentManagerModule.ShowTreeCommand);
            }
        }

        /// <summary>
        /// Walks the tree depth first, descending into folders and adding files only, never
        /// folders, to resultNodes. The split search terms and the result list are built on the
        /// first call and passed down the recursion. Refresh calls this only with a non-null search
        /// string.
        /// </summary>
        private List<ProfessionalDocumentTreeItem> MakeSearch(
            string searchString,
            List<ProfessionalDocumentTreeItem> rootNodes,
            List<ProfessionalDocumentTreeItem> resultNodes = null,
            string[] slicedSearchString = null)
        {
            if (resultNodes == null)
            {
                resultNodes = new List<ProfessionalDocumentTreeItem>();
            }

            if (slicedSearchString == null)
            {
                // Terms are lowercased and split on spaces with empty pieces dropped, so "Annual
                // Report" gives the two terms "annual" and "report".
                slicedSearchString = searchString.ToLower().Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            }

            if (searchString != null && rootNodes != null && rootNodes.Count > 0)
            {
                foreach (var node in rootNodes)
                {
                    if (node.IsFolder)
                    {
                        MakeSearch(searchString, node.Children, resultNodes, slicedSearchString);
                    }
                    else if (node.Current.FileName != null && node.Current.FileName != string.Empty)
                    {
                        // With no terms left, as for a search of only spaces, every file with a
                        // non-empty name matches.
                        bool canFiltered = slicedSearchString.Length == 0;

                        if (!canFiltered)
                        {
                            string directory = node.Current.FileName.ToLower();

                            foreach (string item in slicedSearchString)
                            {
                                // All terms must occur somewhere in the lowercased file name. For
                                // "annual report", "Report_Annual.docx" matches because
                                // "report_annual.docx" contains both terms; "annual memo" fails at
                                // "memo" and the loop stops.
                                canFiltered = directory.Contains(item); 

                                if (!canFiltered)
                                {
                                    break;
                                }
                            }
                        }

                        if (canFiltered)
                        {
                            // Clears Parent on each matched node, which is the same object the
                            // tree service returned, before it is added to the flat result.
                            node.Parent = null;
                            resultNodes.Add(node);
                        }
                    }
                }
            }

            return resultNodes;
        }

        /// <summary>
        /// Collects the Ids of every expanded item at every depth. It checks each level for
        /// expanded items and then recurses into all children, collapsed ones included, adding to
        /// the shared set.
        /// </summary>
        private ObservableCollection<Guid> GetExpandedDocumentNodeIds(
            IEnumerable<IProfessionalDocumentTemplateTreeViewItemVM> childItems,
            ObservableCollection<Guid> expandedDocumentNodeIds)
        {
            IEnumerable<IProfessionalDocumentTemplateTreeViewItemVM> list = childItems.Where(x => x.IsExpandedB.Value);

            foreach (var item in list)
            {
                expandedDocumentNodeIds.Add(item.SelectedDocumentNodeB.Value.Current.Id);
            }

            foreach (var item in childItems)
            {
                GetExpandedDocumentNodeIds(item.ChildItemsB.Value, expandedDocumentNodeIds);
            }

            return expandedDocumentNodeIds;
        }

        /// <summary>
        /// Rebuilds the tree from documentNodesList.First(), which is taken as the only root, so
        /// the list must hold at least one node. The Ids of currently expanded items are read
        /// before the old items are cleared, so the new tree reopens the same folders.
        /// </summary>
        public ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM> GetFolders()
        {
            var expandedDocumentNodeIds = new ObservableCollection<Guid>();

            if (FolderTreeViewItemsB.Value.Any())
            {
                expandedDocumentNodeIds = GetExpandedDocumentNodeIds(FolderTreeViewItemsB.Value, expandedDocumentNodeIds);
            }
            
            // Empties the collection that is currently bound before a new collection is returned
            // for Refresh to assign.
            FolderTreeViewItemsB.Value.Clear();

            ProfessionalDocumentTreeItem dir = documentNodesList.First();

            IProfessionalDocumentTemplateTreeViewItemVM item = configurator.Resolve<IProfessionalDocumentTemplateTreeViewItemVM>();
          item.SetDirAndParent(dir, null, documentNodesList);
            item.NodeIsSelectedEvent += SelectedNode_Event;
            // The root is always expanded, whatever its previous state.
            item.IsExpandedB.Value = true;

            var childItems = new ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM>();

            childItems.Add(item);

            // Fills the root item's own ChildItemsB collection, so the whole hierarchy hangs off
            // the single root item.
            RecursePathForDocument(dir, item, item.ChildItemsB.Value, expandedDocumentNodeIds);

            return new ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM>(childItems);
        }

        /// <summary>
        /// Creates one item view model per child of node, links it to parentVM, and adds it to that
        /// parent's child collection before recursing into the child. The recursion stops at nodes
        /// whose Children is null.
        /// </summary>
        private void RecursePathForDocument(ProfessionalDocumentTreeItem node, IProfessionalDocumentTemplateTreeViewItemVM parentVM, ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM> childItems, ObservableCollection<Guid> expandedDocumentNodeIds)
        {
            if (documentNodesList == null || node.Children == null)
            {
                return;
            }

            foreach (var itemChild in node.Children)
            {
                var item = configurator.Resolve<IProfessionalDocumentTemplateTreeViewItemVM>();
                item.SetDirAndParent(itemChild, parentVM, documentNodesList);
                item.NodeIsSelectedEvent += SelectedNode_Event;

                // Reopens a folder only if an item with the same node Id was expanded before the
                // rebuild; all others start collapsed.
                if (expandedDocumentNodeIds.Contains(itemChild.Current.Id))
                {
                    item.IsExpandedB.Value = true;
                }

                childItems.Add(item);

                RecursePathForDocument(itemChild, item, item.ChildItemsB.Value, expandedDocumentNodeIds);
            }
        }

        private void SelectedNode_Event(object sender, EventArgs e)
        {
            // The sender must be a tree item view model; any other sender makes the cast give
            // null, and the next line throws. Setting the selection runs
            // AfterSelectedFolderTreeViewItem, which raises TreeViewNodeIsSelectedChanged once.
            SelectedFolderTreeViewItemB.Value = sender as IProfessionalDocumentTemplateTreeViewItemVM;

            // Writes the same path and node that the After hook on the selection copies, taken
            // again from the newly selected item.
            CurrentPathB.Value = SelectedFolderTreeViewItemB.Value.FullPathB.Value;
            CurrentDocumentNodeB.Value = SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value;
        }
    }
}
