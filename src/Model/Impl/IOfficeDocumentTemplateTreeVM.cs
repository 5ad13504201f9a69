/*
 * Defines what a view model for an office document template tree must offer. Callers build the
 * tree from a list of document paths under a root folder, and the view binds to the node
 * collection, the current and selected nodes, and three visibility flags. Once a node is picked,
 * SelectedTemplatePath and SelectedTemplateExtension report it. Refresh takes an optional search
 * string, and TreeViewNodeIsSelectedChanged reports selection changes.
 */
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Impl
{
    public interface IOfficeDocumentTemplateTreeVM
    {
        IBoundProperty<ObservableCollection<IOfficeDocumentTemplateTreeViewItemVM>> FolderTreeViewItemsB { get; set; }
        IBoundProperty<OfficeDocumentTreeItem> CurrentDocumentNodeB { get; set; }
        IBoundProperty<IOfficeDocumentTemplateTreeViewItemVM> SelectedFolderTreeViewItemB { get; set; }
        IBoundProperty<string> UniqueClientIdentifierB { get; set; }

        IBoundProperty<bool> IsButtonsVisibleB { get; set; }
        IBoundProperty<bool> IsBorderVisibleB { get; set; }
        IBoundProperty<bool> ShowSelectedNameB { get; set; }

        void InitializeTree(IEnumerable<string> documentPaths, string rootFolder);
        /// <summary>
        /// SelectedTemplatePath and SelectedTemplateExtension have only getters, so callers read
        /// the selection here but cannot set it.
        /// </summary>
        string SelectedTemplatePath { get; }
        string SelectedTemplateExtension { get; }
        /// <summary>
        /// Because searchString defaults to null, callers can refresh without passing any filter.
        /// </summary>
        void Refresh(string searchString = null);
        event EventHandler<OfficeDocumentTreeViewIsSelectedEventArg> TreeViewNodeIsSelectedChanged;
    }
}
