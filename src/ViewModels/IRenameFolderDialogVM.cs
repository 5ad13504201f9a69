/*
 * Declares an OK/Cancel dialog for renaming a folder. It binds the parent path, old and new names,
 * error and info messages, and both the DocumentNode and a Document. OkClicked reports the
 * outcome.
 */
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using System.Windows;
using System.Windows.Threading;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface IRenameFolderDialogVM : IOkCancelCommands, ICanRequestClose
    {
        bool OkClicked { get; set; }

        int MaxNameLength { get; }

        IBoundProperty<string> ParentPathB { get; }
        IBoundProperty<string> OldNameB { get; set; }
        IBoundProperty<string> NewNameB { get; set; }
        IBoundProperty<string> ErrorMessageB { get; set; }
        IBoundProperty<string> MessageB { get; set; }
        /// <summary>
        /// DocumentNodeB and DocumentB sit side by side, so the dialog can carry a folder node and
        /// a Document at once.
        /// </summary>
        IBoundProperty<DocumentNode> DocumentNodeB { get; set; }
        IBoundProperty<Document> DocumentB { get; set; }
    }
}
