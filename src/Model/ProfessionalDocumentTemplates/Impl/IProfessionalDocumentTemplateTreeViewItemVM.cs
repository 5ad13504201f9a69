/*
 * Describes one node of the professional document template tree, mirroring the office template
 * node. It exposes parent, children, path, name, icon, tooltip, selection, expansion and context
 * menu visibility as IBoundProperty values, plus a selection event. It is filled through
 * SetDirAndParent, which returns a node so calls can be chained.
 */
using System;
using System.Collections.ObjectModel;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl
{
    public interface IProfessionalDocumentTemplateTreeViewItemVM
    {
        IBoundProperty<IProfessionalDocumentTemplateTreeViewItemVM> ParentB { get; set; }
        IBoundProperty<ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM>> ChildItemsB { get; set; }
        IBoundProperty<string> FullPathB { get; }
        IBoundProperty<string> NameB { get; }
        IBoundProperty<string> IconB { get; set; }
        IBoundProperty<bool> IsSelectedB { get; set; }
        IBoundProperty<bool> IsExpandedB { get; set; }
        IBoundProperty<string> ToolTipB { get; set; }
        IBoundProperty<ProfessionalDocumentTreeItem> SelectedDocumentNodeB { get; set; }

        event EventHandler<EventArgs> NodeIsSelectedEvent;

        /// <summary>
        /// Unlike the office template node, this overload takes the whole
        /// ProfessionalDocumentTreeItem collection as well as the single node and its parent.
        /// </summary>
        IProfessionalDocumentTemplateTreeViewItemVM SetDirAndParent(ProfessionalDocumentTreeItem documentNode, IProfessionalDocumentTemplateTreeViewItemVM parent, ObservableCollection<ProfessionalDocumentTreeItem> documentNodesList);
        IBoundProperty<Visibility> ManageFolderTemplateContextMenuVisibleB { get; set; }

    }
}
