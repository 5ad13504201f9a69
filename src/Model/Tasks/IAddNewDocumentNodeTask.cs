/*
 * Declares a task taking a client identifier, current path, document node and client-free relative
 * path, plus a settable new-folder dialog view model.
 */
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
	public interface IAddNewDocumentNodeTask
	{
		void Do(string uniqueClientIdentifier, string currentPath, DocumentNode documentNode, string relativePathWithoutClientId);
		INewFolderDialogVM NewFolderDialogVM { get; set; }
	}
}
