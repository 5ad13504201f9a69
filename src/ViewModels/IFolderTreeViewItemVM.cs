/*
 * Describes one folder node in the client document tree, with bound parent, children, path, name,
 * icon, tooltip, selection and expansion state. Context menu visibility is split into two separate
 * Visibility properties. A node is filled either from a directory string or from a DocumentNode
 * together with the full node list. Folder actions are exposed as commands the view can bind to.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface IFolderTreeViewItemVM
    {
        IBoundProperty<IFolderTreeViewItemVM> ParentB { get; set; }
        IBoundProperty<ObservableCollection<IFolderTreeViewItemVM>> ChildItemsB { get; set; }
        IBoundProperty<string> FullPathB { get; }
        IBoundProperty<string> NameB { get; }
        IBoundProperty<string> IconB { get; set; }
        IBoundProperty<bool> IsSelectedB { get; set; }
        IBoundProperty<bool> IsExpandedB { get; set; }
        IBoundProperty<string> ToolTipB { get; set; }
        /// <summary>
        /// ShowContextMenuVisibleB and ManageFolderTemplateContextMenuVisibleB are separate values,
        /// so each menu can be shown or hidden on its own.
        /// </summary>
        IBoundProperty<System.Windows.Visibility> ShowContextMenuVisibleB { get; set; }
        IBoundProperty<DocumentNode> SelectedDocumentNodeB { get; set; }

        event EventHandler<EventArgs> NodeIsSelectedEvent;

        /// <summary>
        /// This overload needs only a directory string and a parent; the other needs a DocumentNode
        /// plus the complete DocumentNode list.
        /// </summary>
        IFolderTreeViewItemVM SetDirAndParent(string dir, IFolderTreeViewItemVM parent);
        IFolderTreeViewItemVM SetDirAndParent(DocumentNode documentNode, IFolderTreeViewItemVM parent, ObservableCollection<DocumentNode> documentNodesList);

        /// <summary>
        /// The five folder actions are settable ICommand properties, so the implementation or its
        /// owner decides which command each menu entry runs.
        /// </summary>
        ICommand AddFolderCommand { get; set; }
        ICommand DeleteFolderCommand { get; set; }
        ICommand RenameFolderCommand { get; set; }
        ICommand ConnectToFolderTemplateCommand { get; set; }
        ICommand DisconnectFromFolderTemplateCommand { get; set; }


        IBoundProperty<System.Windows.Visibility> ManageFolderTemplateContextMenuVisibleB { get; set; }

    }
}
