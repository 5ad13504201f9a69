using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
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
        private readonly ISetupConfigurator configurator;
        private OfficeDocumentTreeItem root;

        public OfficeDocumentTemplateTreeVM(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
            FolderTreeViewItemsB = configurator.Create(new ObservableCollection<IOfficeDocumentTemplateTreeViewItemVM>());
            CurrentDocumentNodeB = configurator.Create<OfficeDocumentTreeItem>();
            UniqueClientIdentifierB = configurator.Create<string>();
            IsButtonsVisibleB = configurator.Create<bool>();
            IsBorderVisibleB = configurator.Create<bool>(true);
            ShowSelectedNameB = configurator.Create<bool>(true);
            SelectedFolderTreeViewItemB = configurator.Create<IOfficeDocumentTemplateTreeViewItemVM>();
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

        /// <summary>
        /// Puts each template under its folders below rootFolder; only folders that lead to a template
        /// are in the tree. Refresh shows it.
        /// </summary>
        public void InitializeTree(IEnumerable<string> documentPaths, string rootFolder)
        {
            root = new OfficeDocumentTreeItem { FullPath = rootFolder, IsFolder = true };
            foreach (var path in documentPaths)
            {
                var folder = root;
                var relativeFolder = Path.GetDirectoryName(path).Substring(rootFolder.Length);
                foreach (var name in relativeFolder.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var child = folder.Children.Find(x => x.IsFolder && x.FileName == name);
                    if (child == null)
                    {
                        child = new OfficeDocumentTreeItem { FullPath = Path.Combine(folder.FullPath, name), IsFolder = true };
                        folder.Children.Add(child);
                    }
                    folder = child;
                }
                folder.Children.Add(new OfficeDocumentTreeItem { FullPath = path });
            }
        }

        /// <summary>
        /// A null searchString shows the tree; otherwise the templates whose name holds every word of
        /// it, in any order and case ("tax 2 form" finds "Form_Tax_2").
        /// </summary>
        public void Refresh(string searchString = null)
        {
            if (searchString == null)
            {
                var expandedPaths = new HashSet<string>();
                CollectExpandedPaths(FolderTreeViewItemsB.Value, expandedPaths);
                var rootItem = CreateItem(root, null);
                AddChildItems(rootItem, expandedPaths);
                rootItem.IsExpandedB.Value = true;
                FolderTreeViewItemsB.Value = new ObservableCollection<IOfficeDocumentTemplateTreeViewItemVM> { rootItem };
                return;
            }

            var words = searchString.ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var found = GetTemplates(root).Where(x => words.All(word => x.FileName.ToLower().Contains(word))).OrderBy(x => x.FileName);
            FolderTreeViewItemsB.Value = new ObservableCollection<IOfficeDocumentTemplateTreeViewItemVM>(found.Select(x => CreateItem(x, null)));
        }

        private static IEnumerable<OfficeDocumentTreeItem> GetTemplates(OfficeDocumentTreeItem node)
        {
            return node.IsFolder ? node.Children.SelectMany(GetTemplates) : new[] { node };
        }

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
                if (expandedPaths.Contains(node.FullPath))
                {
                    item.IsExpandedB.Value = true;
                }
            }
        }

        private IOfficeDocumentTemplateTreeViewItemVM CreateItem(OfficeDocumentTreeItem node, IOfficeDocumentTemplateTreeViewItemVM parent)
        {
            var item = configurator.Resolve<IOfficeDocumentTemplateTreeViewItemVM>().SetDirAndParent(node, parent);
            item.NodeIsSelectedEvent += (sender, e) => SelectedFolderTreeViewItemB.Value = item;
            return item;
        }
    }
}
