/*
 * Declares an OK/Cancel dialog for picking documents for the client in ClientIdB. It hosts a
 * document manager and a folder tree view model. Options include an extension filter and
 * multi-select, and Refresh reloads the content.
 */
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface ISelectDocumentDialogVM 
        : IOkCancelCommands, ICanRequestClose
    {
        bool OkClicked { get; set; }

        void Refresh();

        IBoundProperty<int> ClientIdB { get; set; }
        IBoundProperty<IDocumentManagerVM> DocumentManagerVMB { get; set; }
        IBoundProperty<IDocumentFolderTreeViewVM> DocumentFolderTreeViewVMB { get; set; }
        /// <summary>
        /// FileExtensionFilter is a plain string, unlike the bound AllowMultiSelectB.
        /// </summary>
        string FileExtensionFilter { get; set; }
        IBoundProperty<bool> AllowMultiSelectB { get; set; }
    }
}
