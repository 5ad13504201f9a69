/*
 * Declares a rename task over a document, taking old and new names, an administrator id and a
 * changeOnlyInDatabase flag, plus a settable rename dialog view model.
 */
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
    public interface IRenameDocumentNameTask
    {
        void Do(string oldFoldername, string newFolderName, Document document, int adminId, bool changeOnlyInDatabase);
        IRenameDocumentDialogVM RenameDocumentDialogVM { get; set; }
    }
}
