/*
 * Declares an OK/Cancel dialog for renaming a document. It binds the parent path, old and new
 * names, error and info messages, and the Document being renamed. OkClicked reports the result,
 * and ChangeOnlyInDb and AdminId are plain settable values.
 */
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Unity;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Threading;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface IRenameDocumentDialogVM 
        : IOkCancelCommands, ICanRequestClose
    {
        bool OkClicked { get; set; }

        /// <summary>
        /// MaxNameLength has only a getter, so the name length limit comes from the implementation.
        /// </summary>
        int MaxNameLength { get; }

        /// <summary>
        /// ParentPathB is get-only, while both names and the messages are settable.
        /// </summary>
        IBoundProperty<string> ParentPathB { get; }
        IBoundProperty<string> OldNameB { get; set; }
        IBoundProperty<string> NewNameB { get; set; }
        IBoundProperty<string> ErrorMessageB { get; set; }
        IBoundProperty<string> MessageB { get; set; }
        IBoundProperty<Document> DocumentB { get; set; }
        bool ChangeOnlyInDb { get; set; }
        int AdminId { get; set; }
    }
}
