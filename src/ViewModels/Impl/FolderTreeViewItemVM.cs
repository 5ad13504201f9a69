/*
 * Keeps one folder node of a client's archive tree as bound properties for the view. One of two
 * SetDirAndParent overloads fills a new node, from a bare folder path or from a stored
 * DocumentNode. It links the node to its parent and returns the node, so creating and filling
 * chain in one expression. Selection raises NodeIsSelectedEvent for its subscriber. Expansion sets
 * the parent's IsExpanded, whose own handler repeats the step upward.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    /// <summary>
    /// One folder of a client's archive tree: its node, its folder on disk and its children.
    /// </summary>
    public class FolderTreeViewItemVM : ViewModelBase, IFolderTreeViewItemVM
    {
        public FolderTreeViewItemVM(ISetupConfigurator configurator)
        {
            ParentB = configurator.Create<IFolderTreeViewItemVM>();
            ChildItemsB = configurator.Create(new ObservableCollection<IFolderTreeViewItemVM>());
            FullPathB = configurator.Create<string>();
            NameB = configurator.Create<string>();
            IconB = configurator.Create<string>();
            ToolTipB = configurator.Create<string>();
            SelectedDocumentNodeB = configurator.Create<DocumentNode>();
            IsSelectedB = configurator.Create<bool>();
            // A node that becomes selected tells the tree, which makes it the current folder.
            IsSelectedB.After = o => { if (IsSelectedB.Value) NodeIsSelectedEvent?.Invoke(this, EventArgs.Empty); };
            IsExpandedB = configurator.Create<bool>();
            // Expanding a node expands its parents up to the top folder, so it can be seen.
            IsExpandedB.After = o => { if (IsExpandedB.Value && ParentB.Value != null) ParentB.Value.IsExpandedB.Value = true; };
            // The general context menu starts shown and the folder-template menu starts hidden;
            // this class never changes either.
            ShowContextMenuVisibleB = configurator.Create(Visibility.Visible);
            ManageFolderTemplateContextMenuVisibleB = configurator.Create(Visibility.Collapsed);
        }

        /// <summary>
        /// Raised from IsSelected's handler only while the new value is true; deselecting a node
        /// raises nothing.
        /// </summary>
        public event EventHandler<EventArgs> NodeIsSelectedEvent;

        public IBoundProperty<IFolderTreeViewItemVM> ParentB { get; set; }
        public IBoundProperty<ObservableCollection<IFolderTreeViewItemVM>> ChildItemsB { get; set; }
        public IBoundProperty<string> FullPathB { get; private set; }
        public IBoundProperty<string> NameB { get; private set; }
        public IBoundProperty<string> IconB { get; set; }
        public IBoundProperty<bool> IsSelectedB { get; set; }
        public IBoundProperty<bool> IsExpandedB { get; set; }
        public IBoundProperty<string> ToolTipB { get; set; }
        public IBoundProperty<Visibility> ShowContextMenuVisibleB { get; set; }
        public IBoundProperty<Visibility> ManageFolderTemplateContextMenuVisibleB { get; set; }
        public IBoundProperty<DocumentNode> SelectedDocumentNodeB { get; set; }

        public ICommand AddFolderCommand { get; set; }
        public ICommand DeleteFolderCommand { get; set; }
        public ICommand RenameFolderCommand { get; set; }
        public ICommand ConnectToFolderTemplateCommand { get; set; }
        public ICommand DisconnectFromFolderTemplateCommand { get; set; }

        /// <summary>
        /// Fills the node from a folder path alone. The name is the last path segment, e.g.
        /// C:\Archive\Client\2023 gives 2023, but a path ending in a separator gives an empty name.
        /// The icon is always the plain folder, and the tooltip and document node keep their
        /// values.
        /// </summary>
        public IFolderTreeViewItemVM SetDirAndParent(string dir, IFolderTreeViewItemVM parent)
        {
            FullPathB.Value = dir;
            NameB.Value = Path.GetFileName(dir);
            IconB.Value = GetIcon(false);
            // The expand handler reads ParentB when IsExpanded changes, so a node expanded before
            // this line opens no parent.
            ParentB.Value = parent;
            return this;
        }

        /// <summary>
        /// The folder on disk is the node's Path below the document root. A folder that holds
        /// documents gets the folder-with-document icon and their count as tooltip.
        /// </summary>
        public IFolderTreeViewItemVM SetDirAndParent(DocumentNode documentNode, IFolderTreeViewItemVM parent, ObservableCollection<DocumentNode> documentNodesList)
        {
            SelectedDocumentNodeB.Value = documentNode;
            // Path.Combine joins the root and the node's relative path, e.g. D:\Archive with
            // 42\Invoices gives D:\Archive\42\Invoices; a rooted Path would replace the root
            // entirely.
            FullPathB.Value = Path.Combine(SystemManager.RootFolderPathForDocumentManager, documentNode.Path);
            NameB.Value = documentNode.NodeName;
            IconB.Value = GetIcon(documentNode.Documents.Count > 0);
            // Set even when the count is zero, giving 0 followed by the Files text.
            ToolTipB.Value = documentNode.Documents.Count + " " + ResourcesDocumentManagerModule.Files_String;
            ParentB.Value = parent;
            return this;
        }

        private static string GetIcon(bool hasDocuments)
        {
            // A pack URI into the images of the Cyvevia.Bureau.Base assembly, e.g. true gives
            // .../Images/Folder_Document.png.
            return string.Format("pack://application:,,,/Cyvevia.Bureau.Base;component/Resources/Images/{0}", hasDocuments ? "Folder_Document.png" : "Folder.png");
        }
    }
}
