/*
 * Describes one node of the office document template tree as the view sees it. Its parent link,
 * child collection, path, name, icon, tooltip, selection and expansion state are each wrapped in
 * an IBoundProperty. SetDirAndParent fills the node from an OfficeDocumentTreeItem and a parent
 * node and returns a node, which lets callers chain it when building the tree. NodeIsSelectedEvent
 * reports selection to listeners.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Impl
{
    public interface IOfficeDocumentTemplateTreeViewItemVM
    {
        IBoundProperty<IOfficeDocumentTemplateTreeViewItemVM> ParentB { get; set; }
        IBoundProperty<ObservableCollection<IOfficeDocumentTemplateTreeViewItemVM>> ChildItemsB { get; set; }
        /// <summary>
        /// FullPathB and NameB have only getters, so code outside the implementation cannot replace
        /// these two wrappers.
        /// </summary>
        IBoundProperty<string> FullPathB { get; }
        IBoundProperty<string> NameB { get; }
        IBoundProperty<string> IconB { get; set; }
        IBoundProperty<bool> IsSelectedB { get; set; }
        IBoundProperty<bool> IsExpandedB { get; set; }
        IBoundProperty<string> ToolTipB { get; set; }
        IBoundProperty<OfficeDocumentTreeItem> SelectedDocumentNodeB { get; set; }

        event EventHandler<EventArgs> NodeIsSelectedEvent;

        IOfficeDocumentTemplateTreeViewItemVM SetDirAndParent(OfficeDocumentTreeItem documentNode, IOfficeDocumentTemplateTreeViewItemVM parent);
        IBoundProperty<Visibility> ManageFolderTemplateContextMenuVisibleB { get; set; }

    }
}
