/*
 * Declares the view model for the professional document template tree. It exposes the bound node
 * collection, the current and selected nodes, the client identifier and three visibility flags.
 * Refresh returns a Task, so callers can await the reload, and TreeViewNodeIsSelectedChanged
 * announces selection.
 */
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface IProfessionalDocumentTemplateTreeVM
    {
        IBoundProperty<ObservableCollection<IProfessionalDocumentTemplateTreeViewItemVM>> FolderTreeViewItemsB { get; set; }
        IBoundProperty<ProfessionalDocumentTreeItem> CurrentDocumentNodeB { get; set; }
        IBoundProperty<IProfessionalDocumentTemplateTreeViewItemVM> SelectedFolderTreeViewItemB { get; set; }
        IBoundProperty<string> UniqueClientIdentifierB { get; set; }

        IBoundProperty<bool> IsButtonsVisibleB { get; set; }
        IBoundProperty<bool> IsBorderVisibleB { get; set; }
        IBoundProperty<bool> ShowSelectedNameB { get; set; }
        /// <summary>
        /// Both parameters default to null, so Refresh() can be called with no starting node and no
        /// search filter.
        /// </summary>
        Task Refresh(ProfessionalDocumentTreeItem documentNode = null, string searchString = null);
        event EventHandler<ProfessionalDocumentTreeViewIsSelectedEventArg> TreeViewNodeIsSelectedChanged;
    }
}
