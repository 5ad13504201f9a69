/*
 * A view model for one node in a tree of document templates and folders. The constructor creates
 * every bound property through the configurator, and SetDirAndParent then fills them from a
 * ProfessionalDocumentTreeItem and links the node to its parent. When IsExpandedB is set to true,
 * the node also expands its parent, so an expanded node pulls its ancestors open. The icon depends
 * on whether the node is a folder, whether it holds any documents, and the file extension. The
 * open command passes the node's full path to Process.Start.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    public class ProfessionalDocumentTemplateTreeViewItemVm : ViewModelBase, IProfessionalDocumentTemplateTreeViewItemVM
    {
        public ProfessionalDocumentTemplateTreeViewItemVm(ISetupConfigurator configurator)
        {
            OpenDocumentCommand = configurator.CreateCommand(OpenDocumentCommandExecute);
            SelectedDocumentNodeB = configurator.Create<ProfessionalDocumentTreeItem>();
            ChildItemsB = configurator.Create<ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM>>();
            // Gives the node an empty child collection from the start, so callers can add children
            // to it right away.
            ChildItemsB.Value = new ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM>();
            ParentB = configurator.Create<IProfessionalDocumentTemplateTreeViewItemVM>();

            FullPathB = configurator.Create<string>();
            NameB = configurator.Create<string>();
            IconB = configurator.Create<string>();
            IsSelectedB = configurator.Create<bool>();
            ToolTipB = configurator.Create<string>();
            IsExpandedB = configurator.Create<bool>();
            // Whenever IsExpandedB changes, ExpandParent runs. That is how expansion moves up to
            // the parent node.
            IsExpandedB.After = o => ExpandParent();
            // The context menu starts visible, and the folder-template menu starts collapsed.
            ShowContextMenuVisibleB = configurator.Create(Visibility.Visible);
            ManageFolderTemplateContextMenuVisibleB = configurator.Create(Visibility.Collapsed);
        }

        public event EventHandler<EventArgs> NodeIsSelectedEvent;

        public ICommand OpenDocumentCommand { get; set; }
        public ICommand ConnectToFolderTemplateCommand { get; set; }
        public ICommand DisconnectFromFolderTemplateCommand { get; set; }
        public IBoundProperty<Visibility> ShowContextMenuVisibleB { get; set; }
        public IBoundProperty<Visibility> ManageFolderTemplateContextMenuVisibleB { get; set; }

        public IBoundProperty<string> FullPathB { get; private set; }
        public IBoundProperty<string> NameB { get; private set; }
        public IBoundProperty<string> IconB { get; set; }

        public IBoundProperty<ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM>> ChildItemsB { get; set; }

        public IBoundProperty<IProfessionalDocumentTemplateTreeViewItemVM> ParentB { get; set; }

        public IBoundProperty<bool> IsSelectedB { get; set; }
        public IBoundProperty<bool> IsExpandedB { get; set; }
        public IBoundProperty<ProfessionalDocumentTreeItem> SelectedDocumentNodeB { get; set; }
        public IBoundProperty<string> ToolTipB { get; set; }

        /// <summary>
        /// Returns this instance, so a caller can create a node and fill it in one expression.
        /// </summary>
        public IProfessionalDocumentTemplateTreeViewItemVM SetDirAndParent(ProfessionalDocumentTreeItem node,
            IProfessionalDocumentTemplateTreeViewItemVM parent, ObservableCollection<ProfessionalDocumentTreeItem> documentNodesList)
        {
            SelectedDocumentNodeB.Value = node;
            NameB.Value = node.Current.FileName;
            FullPathB.Value = node.Current.FilePath;
            ParentB.Value = parent;
            // Only non-folder children count. Null Children gives 0. For example, two files and
            // one subfolder give 2, so the node gets the folder-with-documents icon.
            var countDocuments = node.Children != null ? node.Children.Count(x => !x.IsFolder) : 0;
            IconB.Value = GetIcon(node.Current.Folder, countDocuments > 0, node.Current.Extension);
            ToolTipB.Value = GetFilesCountString(countDocuments);

            return this;
        }

        private string GetFilesCountString(int count)
        {
            // For example, a count of 2 gives "2 " followed by the localized files text.
            return count + " " + ResourcesDocumentManagerModule.Files_String;
        }

        private void ExpandParent()
        {
            // Only a change to true moves upward, so collapsing a node leaves its parent open. A
            // root node has a null ParentB, so the climb stops there.
            if (IsExpandedB.Value && ParentB.Value != null)
            {
                ParentB.Value.IsExpandedB.Value = true;
            }
        }

        private void OpenDocumentCommandExecute()
        {
            Process.Start(FullPathB.Value);
        }

        #region Private Methods

        /// <summary>
        /// Folders ignore the extension. For files, the extension match is exact and
        /// case-sensitive, so ".XLSX" or a null extension falls to the generic document icon.
        /// </summary>
        private static string GetIcon(bool isFolder, bool hasDocuments = false, string extension = null)
        {
            string suffix;
            if (isFolder)
                suffix = hasDocuments ? "Folder_Document.png" : "Folder.png";
            else
                switch (extension)
                {
                    case ".xls":
                    case ".xlsx":
                        suffix = "xlsx.png";
                        break;
                    case ".doc":
                    case ".docx":
                        suffix = "docx.png";
                        break;
                    default:
                        suffix = "documents-outline.png";
                        break;
                }
            // Builds a WPF pack URI into the Cyvevia.Bureau.Base assembly's image resources. For
            // example, ".docx" gives ".../Resources/Images/docx.png".
            return string.Format("pack://application:,,,/Cyvevia.Bureau.Base;component/Resources/Images/{0}", suffix);
        }

        #endregion Private Methods
    }
}
