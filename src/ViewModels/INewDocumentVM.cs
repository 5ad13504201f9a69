/*
 * Declares a view model for creating a new document: bound target folder, file name, extension and
 * error message. AddDocumentExecute reports success as a bool.
 */
using Cyvevia.Bureau.Base.Services.SetupConfiguration;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface INewDocumentVM
    {
        IBoundProperty<string> CreateDocumentInFolderB { get; set; }
        IBoundProperty<string> FileNameToCreateB { get; set; }
        IBoundProperty<string> ErrorMessageB { get; set; }

        IBoundProperty<string> FileExtensionB { get; set; }

        bool AddDocumentExecute();
    }
}
