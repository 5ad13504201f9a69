/*
 * Turns a list of template file paths into a tree of item view models and keeps the selection in
 * step with it. InitializeTree must run first: it builds the OfficeDocumentTreeItem root that
 * every Refresh reads. A Refresh without a search rebuilds all items from that root, recording
 * which paths were expanded beforehand and reapplying them. A Refresh with a search replaces the
 * items with the matches from root.FindTemplates. CreateItem makes every item and subscribes to
 * its selection, so a click flows into SelectedFolderTreeViewItemB, then CurrentDocumentNodeB and
 * the TreeViewNodeIsSelectedChanged event; SelectedTemplatePath and SelectedTemplateExtension read
 * CurrentDocumentNodeB.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    /// <summary>
    /// View model for the tree of Word and Excel templates under the template folder: without a search
    /// it shows the folders and keeps those that were open; with one it shows the matching templates as
    /// a flat list sorted by name.
    /// </summary>
    public class OfficeDocumentTemplateTreeVM : ViewModelBase, IOfficeDocumentTemplateTreeVM
    {
        /// <summary>
        /// Kept to resolve a fresh item view model for each node on every Refresh.
        /// </summary>
        private readonly ISetupConfigurator configurator;
        /// <summary>
        /// Null until InitializeTree runs; a Refresh before that fails with a
        /// NullReferenceException.
        /// </summary>
        private OfficeDocumentTreeItem root;

        public OfficeDocumentTemplateTreeVM(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
            FolderTreeViewItemsB = configurator.Create(new ObservableCollection<IOfficeDocumentTemplateTreeViewItemVM>());
            CurrentDocumentNodeB = configurator.Create<OfficeDocumentTreeItem>();
            UniqueClientIdentifierB = configurator.Create<string>();
            IsButtonsVisibleB = configurator.Create<bool>();
            // The border and the selected name start shown.
            IsBorderVisibleB = configurator.Create<bool>(true);
            ShowSelectedNameB = configurator.Create<bool>(true);
            SelectedFolderTreeViewItemB = configurator.Create<IOfficeDocumentTemplateTreeViewItemVM>();
            // Expects a non-null item: it copies the item's node into CurrentDocumentNodeB and
            // raises TreeViewNodeIsSelectedChanged with the item's path and node.
            SelectedFolderTreeViewItemB.After = o =>
            {
                var item = SelectedFolderTreeViewItemB.Value;
                CurrentDocumentNodeB.Value = item.SelectedDocumentNodeB.Value;
                TreeViewNodeIsSelectedChanged?.Invoke(this, new OfficeDocumentTreeViewIsSelectedEventArg(item.FullPathB.Value, item.SelectedDocumentNodeB.Value));
            };
        }

        public event EventHandler<OfficeDocumentTreeViewIsSelectedEventArg> TreeViewNodeIsSelectedChanged;

        public IBoundProperty<ObservableCollection<IOfficeDocumentTemplateTreeViewItemVM>> FolderTreeViewItemsB { get; set; }
        public IBoundProperty<OfficeDocumentTreeItem> CurrentDocumentNodeB { get; set; }
        public IBoundProperty<IOfficeDocumentTemplateTreeViewItemVM> SelectedFolderTreeViewItemB { get; set; }
        public IBoundProperty<string> UniqueClientIdentifierB { get; set; }
        public IBoundProperty<bool> IsButtonsVisibleB { get; set; }
        public IBoundProperty<bool> IsBorderVisibleB { get; set; }
        public IBoundProperty<bool> ShowSelectedNameB { get; set; }

        /// <summary>
        /// Null while no template (or a folder) is selected.
        /// </summary>
        public string SelectedTemplatePath
        {
            get { return CurrentDocumentNodeB.Value == null || CurrentDocumentNodeB.Value.IsFolder ? null : CurrentDocumentNodeB.Value.FullPath; }
        }

        public string SelectedTemplateExtension
        {
            get { return SelectedTemplatePath == null ? null : CurrentDocumentNodeB.Value.Extension; }
        }

        public void InitializeTree(IEnumerable<string> documentPaths, string rootFolder)
        {
            // Only replaces the model; the shown items change on the next Refresh.
            root = OfficeDocumentTreeItem.FromPaths(documentPaths, rootFolder);
        }

        /// <summary>
        /// A null searchString shows the tree; otherwise the flat list of the templates it finds.
        /// </summary>
        public void Refresh(string searchString = null)
        {
            if (searchString == null)
            {
                var expandedPaths = new HashSet<string>();
                // The expanded paths are read from the items about to be replaced. On the first
                // call there are none, so only the root ends up open.
                CollectExpandedPaths(FolderTreeViewItemsB.Value, expandedPaths);
                var rootItem = CreateItem(root, null);
                AddChildItems(rootItem, expandedPaths);
                // The root is opened on every rebuild, whatever its state was before.
                rootItem.IsExpandedB.Value = true;
                // SelectedFolderTreeViewItemB and CurrentDocumentNodeB are not reset, so they keep
                // the item of the previous build until the user selects again.
                FolderTreeViewItemsB.Value = new ObservableCollection<IOfficeDocumentTemplateTreeViewItemVM> { rootItem };
                return;
            }

            // Matches are made with no parent and no children, so expanding one opens nothing and
            // they show as a flat list.
            FolderTreeViewItemsB.Value = new ObservableCollection<IOfficeDocumentTemplateTreeViewItemVM>(root.FindTemplates(searchString).Select(x => CreateItem(x, null)));
        }

        /// <summary>
        /// Walks every level, so an expanded folder inside a collapsed one is still recorded.
        /// </summary>
        private static void CollectExpandedPaths(IEnumerable<IOfficeDocumentTemplateTreeViewItemVM> items, HashSet<string> expandedPaths)
        {
            foreach (var item in items)
            {
                if (item.IsExpandedB.Value)
                {
                    expandedPaths.Add(item.FullPathB.Value);
                }
                CollectExpandedPaths(item.ChildItemsB.Value, expandedPaths);
            }
        }

        private void AddChildItems(IOfficeDocumentTemplateTreeViewItemVM parentItem, HashSet<string> expandedPaths)
        {
            foreach (var node in parentItem.SelectedDocumentNodeB.Value.Children)
            {
                var item = CreateItem(node, parentItem);
                parentItem.ChildItemsB.Value.Add(item);
                AddChildItems(item, expandedPaths);
                // Expansion is matched by FullPath and set after the subtree is built. Because the
                // expand handler opens parents, a saved open folder Root\A\B also reopens A even
                // if A was collapsed. A renamed folder loses its state.
                if (expandedPaths.Contains(node.FullPath))
                {
                    item.IsExpandedB.Value = true;
                }
            }
        }

        private IOfficeDocumentTemplateTreeViewItemVM CreateItem(OfficeDocumentTreeItem node, IOfficeDocumentTemplateTreeViewItemVM parent)
        {
            var item = configurator.Resolve<IOfficeDocumentTemplateTreeViewItemVM>().SetDirAndParent(node, parent);
            // Each item routes its own selection into SelectedFolderTreeViewItemB, which runs the
            // constructor's handler.
            item.NodeIsSelectedEvent += (sender, e) => SelectedFolderTreeViewItemB.Value = item;
            return item;
        }
    }
}
