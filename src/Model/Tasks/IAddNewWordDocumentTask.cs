/*
 * Declares a task that takes a new-document view model and a folder path and returns a string.
 */
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
	public interface IAddNewWordDocumentTask
	{
		string Do(INewDocumentVM newWordDocumentVM, string folderPath);
	}
}
