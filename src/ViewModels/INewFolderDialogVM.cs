/*
 * Declares an OK/Cancel dialog for creating a folder under a chosen path. It holds bound values
 * for the new and selected DocumentNode, the target path, folder name and year folder name. It can
 * also copy an existing year folder picked from AvailableYearFoldersB when CopyYearFolderB is set.
 * OkClicked tells the caller whether to act on the result.
 */
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data;
using Cyvevia.Bureau.Data.Entities.Impl;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Data.Entity.Migrations;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface INewFolderDialogVM 
        : IOkCancelCommands, ICanRequestClose
    {
        bool OkClicked { get; set; }
        IBoundProperty<DocumentNode> NewDocumentNodeB { get; set; }
        IBoundProperty<DocumentNode> SelectedDocumentNodeB { get; set; }
        IBoundProperty<ObservableCollection<string>> AvailableYearFoldersB { get; set; }
        IBoundProperty<string> SelectedYearFolderForCopyB { get; set; }
        IBoundProperty<string> PathToCreateFolderInB { get; set; }
        IBoundProperty<string> FolderNameToCreateB { get; set; }
        IBoundProperty<string> NameOfYearFolderB { get; set; }
        IBoundProperty<bool> CopyYearFolderB { get; set; }
        /// <summary>
        /// UniqueClientIdentifier is a plain string, not an IBoundProperty, so changing it does not
        /// go through a bound wrapper.
        /// </summary>
        string UniqueClientIdentifier { get; set; }
        IBoundProperty<string> SelectedDocumentPathB { get; set; }
    }
}
