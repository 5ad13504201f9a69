/*
 * Declares a task taking folder paths and a new-document view model that returns success, plus a
 * bound file-name-with-extension property.
 */
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
	public interface IAddNewExcelDocumentTask
	{
		bool Do(string folderPath, INewDocumentVM newWordDocumentVM, string relativeFolderPath);
		IBoundProperty<string> FileNameWithExtensionB { get; set; }
	}
}
