/*
 * Declares the folder tree view model for a client's documents: a bound collection of tree items
 * with the selected item and current document node, display flags for buttons, border, preview and
 * selected name, and a folder-template command with its visibility. It raises an event when a
 * node's selection changes, can be refreshed, and accepts a dragged document to move to a
 * destination node.
 */
using System;
using System.Collections.ObjectModel;

using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Services.TreeView.Model;
using Cyvevia.Bureau.Data.Entities.Impl;
using System.Collections.Generic;
using System.Windows.Input;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface IDocumentFolderTreeViewVM
    {
        IBoundProperty<ObservableCollection<IFolderTreeViewItemVM>> FolderTreeViewItemsB { get; set; }
        IBoundProperty<string> UniqueClientIdentifierB { get; set; }

        ICommand ManageFolderTemplateCommand { get; set; }

        bool IsAuthorizedToEditDocumentFolders { get; set; }

        event EventHandler<TreeViewIsSelectedEventArg> TreeViewNodeIsSelectedChanged;

        void Refresh(DocumentNode documentNode = null);
        /// <summary>
        /// The second overload also takes a set of document nodes; in both overloads the target
        /// node is optional and defaults to null.
        /// </summary>
        void Refresh(IEnumerable<DocumentNode> documentNodes, DocumentNode documentNode = null);
        IBoundProperty<DocumentNode> CurrentDocumentNodeB { get; set; }
        IBoundProperty<bool> IsButtonsVisibleB { get; set; }
        IBoundProperty<bool> IsBorderVisibleB { get; set; }
        IBoundProperty<bool> ShowPreviewB { get; set; }
        IBoundProperty<bool> ShowSelectedNameB { get; set; }

        void MoveFile(Document dragedFileInfo, DocumentNode desitinationDocumentNode, string fullPath);
        IBoundProperty<IFolderTreeViewItemVM> SelectedFolderTreeViewItemB { get; set; }
        IBoundProperty<System.Windows.Visibility> ShowManageFolderTemplateB { get; set; }
    }
}
