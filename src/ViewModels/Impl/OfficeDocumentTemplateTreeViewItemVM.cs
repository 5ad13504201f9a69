/*
 * Holds one node of the template tree, a folder or a template file, as bound properties for the
 * view. SetDirAndParent copies the name, path and parent from an OfficeDocumentTreeItem. It also
 * counts the item's file children for the tooltip and icon, and returns the node so creating and
 * filling chain. Selection raises NodeIsSelectedEvent for the tree to take up. Expansion sets the
 * parent's IsExpanded, whose handler repeats the step upward.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    /// <summary>
    /// One node of the office template tree: a folder or a template file.
    /// </summary>
    public class OfficeDocumentTemplateTreeViewItemVm : ViewModelBase, IOfficeDocumentTemplateTreeViewItemVM
    {
        public OfficeDocumentTemplateTreeViewItemVm(ISetupConfigurator configurator)
        {
            SelectedDocumentNodeB = configurator.Create<OfficeDocumentTreeItem>();
            ChildItemsB = configurator.Create(new ObservableCollection<IOfficeDocumentTemplateTreeViewItemVM>());
            ParentB = configurator.Create<IOfficeDocumentTemplateTreeViewItemVM>();
            FullPathB = configurator.Create<string>();
            NameB = configurator.Create<string>();
            IconB = configurator.Create<string>();
            ToolTipB = configurator.Create<string>();
            IsSelectedB = configurator.Create<bool>();
            // Selecting the node in the view tells the tree, which takes it as its selection.
            IsSelectedB.After = o =>
            {
                if (IsSelectedB.Value)
                {
                    NodeIsSelectedEvent?.Invoke(this, EventArgs.Empty);
                }
            };
            IsExpandedB = configurator.Create<bool>();
            // Expanding a node expands its parents too, up to the root.
            IsExpandedB.After = o =>
            {
                if (IsExpandedB.Value && ParentB.Value != null)
                {
                    ParentB.Value.IsExpandedB.Value = true;
                }
            };
        }

        /// <summary>
        /// Raised from IsSelected's handler only while the new value is true.
        /// </summary>
        public event EventHandler<EventArgs> NodeIsSelectedEvent;

        public IBoundProperty<IOfficeDocumentTemplateTreeViewItemVM> ParentB { get; set; }
        public IBoundProperty<ObservableCollection<IOfficeDocumentTemplateTreeViewItemVM>> ChildItemsB { get; set; }
        public IBoundProperty<string> FullPathB { get; private set; }
        public IBoundProperty<string> NameB { get; private set; }
        public IBoundProperty<string> IconB { get; set; }
        public IBoundProperty<bool> IsSelectedB { get; set; }
        public IBoundProperty<bool> IsExpandedB { get; set; }
        public IBoundProperty<string> ToolTipB { get; set; }
        public IBoundProperty<OfficeDocumentTreeItem> SelectedDocumentNodeB { get; set; }
        public IBoundProperty<Visibility> ManageFolderTemplateContextMenuVisibleB { get; set; }

        public IOfficeDocumentTemplateTreeViewItemVM SetDirAndParent(OfficeDocumentTreeItem documentNode, IOfficeDocumentTemplateTreeViewItemVM parent)
        {
            SelectedDocumentNodeB.Value = documentNode;
            // The shown name is the item's FileName, while FullPathB holds the full path that the
            // tree matches expanded nodes by.
            NameB.Value = documentNode.FileName;
            FullPathB.Value = documentNode.FullPath;
            ParentB.Value = parent;
            // Counts only direct children that are files: a folder holding two templates and a
            // subfolder of five shows 2.
            var countDocuments = documentNode.Children.FindAll(x => !x.IsFolder).Count;
            // Extension is lower-cased before IsFolder is checked, so folders too need a non-null
            // Extension.
            IconB.Value = GetIcon(documentNode.IsFolder, countDocuments > 0, documentNode.Extension.ToLower());
            ToolTipB.Value = countDocuments + " " + ResourcesDocumentManagerModule.Files_String;
            return this;
        }

        /// <summary>
        /// Picks the icon by kind. A folder gets the plain or the document folder icon. Any
        /// extension starting with .xl (.xls, .xlsx, .xltx) gets the Excel icon, and every other
        /// file, e.g. .dotx or one with no extension, gets the Word icon.
        /// </summary>
        private static string GetIcon(bool isFolder, bool hasDocuments, string extension)
        {
            string suffix;
            if (isFolder)
                suffix = hasDocuments ? "Folder_Document.png" : "Folder.png";
            else if (extension.StartsWith(".xl"))
                suffix = "xlsx.png";
            else
                suffix = "docx.png";
            return string.Format("pack://application:,,,/Cyvevia.Bureau.Base;component/Resources/Images/{0}", suffix);
        }
    }
}
