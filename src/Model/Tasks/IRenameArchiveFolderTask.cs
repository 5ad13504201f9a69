/*
 * Declares a task that takes old and new folder names and a document node, plus a settable
 * rename-folder dialog view model.
 */
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
	public interface IRenameArchiveFolderTask
	{
		void Do(string oldFoldername, string newFolderName, DocumentNode documentNode);
		IRenameFolderDialogVM RenameFolderDialogVM { get; set; }
	}
}
