/*
 * Creates a new Word document from a single name dialog. After the user confirms, any .doc or
 * .docx extension is removed from the typed name and the extension chosen in the view model is
 * added. The file is then created under the document manager root through IOfficeDocumentManager.
 * Do returns the name the manager reports on success. It returns null on cancel, a failed length
 * check, a failed create or an exception.
 */
using System;
using System.IO;
using log4net;
using System.Reflection;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Base.Services.DialogService.DialogProvider.Factory;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks.Impl;
using Cyvevia.Bureau.Base.Services.Dialogs.Model;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views;
using DialogOptions = Cyvevia.Bureau.Base.Services.Dialogs.Model.DialogOptions;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    public class AddNewWordDocumentTask : IAddNewWordDocumentTask
    {
        private ISetupConfigurator configurator;
        public static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public AddNewWordDocumentTask(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
        }

        /// <summary>
        /// folderPath is relative to SystemManager.RootFolderPathForDocumentManager; a missing
        /// folder is created before the length check.
        /// </summary>
        public string Do(INewDocumentVM newWordDocumentVM, string folderPath)
        {
            try
            {
                var view = configurator.Resolve<NewDocumentView>();
                view.DataContext = newWordDocumentVM;

                var dialogOptions = new DialogOptions
                {
                    DialogTitle = ResourcesDocumentManagerModule.New_Word_Document,
                    HideOkCancelButtons = false,
                    AllowResize = true,
                    DialogSize = new System.Windows.Size(400, 250)

                };

                // AddDocumentExecute validates the dialog, and only an explicit true result
                // continues.
                var result = DialogWorkspace.ShowView(view, dialogOptions, newWordDocumentVM.AddDocumentExecute, null);
                if (result.HasValue && result.Value)
                {
                    var officeDocumentManager = configurator.Resolve<IOfficeDocumentManager>();

                    // Example: "Letter.DOC" with FileExtensionB ".docx" gives "Letter.docx", while
                    // "Letter.txt" gives "Letter.txt.docx" because only Word extensions are
                    // removed.
                    var extensionFromFileName = Path.GetExtension(newWordDocumentVM.FileNameToCreateB.Value);
                    var newFileName = newWordDocumentVM.FileNameToCreateB.Value;
                    if (!string.IsNullOrEmpty(extensionFromFileName))
                    {
                        if (extensionFromFileName.ToLower() == ".doc" || extensionFromFileName.ToLower() == ".docx")
                        {
                            newFileName = Path.GetFileNameWithoutExtension(newWordDocumentVM.FileNameToCreateB.Value);
                        }
                    }
                    // Written back so the view model holds the final name.
                    newWordDocumentVM.FileNameToCreateB.Value = newFileName  + newWordDocumentVM.FileExtensionB.Value;
                    var selectedFilePathWithName = Path.Combine(SystemManager.RootFolderPathForDocumentManager, folderPath);
                    if(!Directory.Exists(selectedFilePathWithName))
                    {
                        Directory.CreateDirectory(selectedFilePathWithName);
                    }
                    var newFilePath = Path.Combine(selectedFilePathWithName, newWordDocumentVM.FileNameToCreateB.Value);
                    // When the length check fails, nothing is created and the method falls through
                    // to null.
                    var validLength = ValidateFolderOrFileNameTask.ValidateFileLength(newFilePath, true);
                    if (validLength)
                    {
                        if (officeDocumentManager.NewOfficeDocument(OfficeDocumentTypeEnum.Word, newFilePath))
                        {
                            // Returns the manager's FileNameWithExtension rather than the name
                            // built here.
                            return officeDocumentManager.FileNameWithExtension;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Exceptions are logged and shown rather than rethrown, and null is returned.
                Log.Debug(exc.Message);
                MessageBox.Ok.Show(exc.Message,ResourcesDocumentManagerModule.New_Word_Document, DialogServiceIconEnum.Warning, useAsync:false);

            }

            return null;
        }

     
    }
}
