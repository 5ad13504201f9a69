/*
 * Creates a new Excel workbook through two dialogs in sequence. Do puts the relative folder into
 * the view model and shows the name dialog. If the user confirms, a template chooser follows.
 * After that is confirmed, the file name is normalised, the target folder is created if needed and
 * the full path length is checked. The workbook is then created through IOfficeDocumentManager,
 * either from the selected template or as a blank document. The created file's name is published
 * in FileNameWithExtensionB for the caller to read. Cancelling either dialog, a path that is too
 * long, or an exception makes Do return false.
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
    public class AddNewExcelDocumentTask : IAddNewExcelDocumentTask
    {
      
        private ISetupConfigurator configurator;
        /// <summary>
        /// Logger named after this class and shared by all instances.
        /// </summary>
        public static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public AddNewExcelDocumentTask(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
            // Created per instance by the configurator; after a create it holds the name reported
            // by the office document manager.
            FileNameWithExtensionB = configurator.Create<string>();
        }

        public IBoundProperty<string> FileNameWithExtensionB { get; set; }

        /// <summary>
        /// folderPath is relative to the document manager root and is used for the file path;
        /// relativeFolderPath only fills CreateDocumentInFolderB for display in the dialog.
        /// </summary>
        public bool Do(string folderPath, INewDocumentVM newExcelDocumentVM,string relativeFolderPath)
        {
            try
            {
                newExcelDocumentVM.CreateDocumentInFolderB.Value = relativeFolderPath;
                var view = configurator.Resolve<NewDocumentView>();
                view.DataContext = newExcelDocumentVM;

                // AddDocumentExecute is passed as the dialog's validation callback, so the view
                // model decides whether OK is accepted.
                return AddNewExcelDocumentDialog(view, newExcelDocumentVM.AddDocumentExecute, folderPath, newExcelDocumentVM);

            }
            catch (Exception exc)
            {
                // Only failures before the dialogs reach here, because AddNewExcelDocumentDialog
                // catches its own exceptions.
                MessageBox.Ok.Show(exc.Message, ResourcesDocumentManagerModule.New_Excel_Spreadsheets, DialogServiceIconEnum.Warning, useAsync:false);
            }
            return false;

        }

        /// <summary>
        /// Returns the office document manager's result, or false when either dialog is cancelled,
        /// the length check fails or an exception is caught.
        /// </summary>
        private bool AddNewExcelDocumentDialog(NewDocumentView view, Func<bool> isValid, string folderPath, INewDocumentVM newExcelDocumentVM)
        {
            try
            {
                var dialogOptions = new DialogOptions
                {
                    DialogTitle = ResourcesDocumentManagerModule.New_Excel_Spreadsheets,
                    HideOkCancelButtons = false,
                    AllowResize = true,
                    DialogSize = new System.Windows.Size(400, 250)

                };

                var result = DialogWorkspace.ShowView(view, dialogOptions, isValid, null);
                if (result.HasValue && result.Value)
                {
                    IExcelTemplateChooserVM excelTemplateChooserVM = configurator.Resolve<IExcelTemplateChooserVM>();
                    // Templates are listed from a folder, named by the Templates resource, under
                    // the document manager root.
                    excelTemplateChooserVM.ExcelTemplatePathB.Value = Path.Combine(SystemManager.RootFolderPathForDocumentManager, ResourcesDocumentManagerModule.Templates);

                    var excelTemplateChooserView = configurator.Resolve<ExcelTemplateChooserView>();
                    excelTemplateChooserView.DataContext = excelTemplateChooserVM;

                    var dialog1Options = new DialogOptions
                    {
                        DialogTitle = ResourcesDocumentManagerModule.Select_Excel_Template,
                        HideOkCancelButtons = false,
                        AllowResize = true,
                        DialogSize = new System.Windows.Size(500, 400)
                    };

                    // The chooser's IsOk is its validation callback, the same pattern as the first
                    // dialog.
                    var result1 = DialogWorkspace.ShowView(excelTemplateChooserView, dialog1Options, excelTemplateChooserVM.IsOk, null);
                    if (result1.HasValue && result1.Value)
                    {
                        var newFileExtension = newExcelDocumentVM.FileExtensionB.Value;
                        // A typed .xls or .xlsx extension is removed (case-insensitively) before
                        // the chosen extension is appended, so the name does not end up with two.
                        // Example: "Budget.XLSX" with FileExtensionB ".xlsx" becomes
                        // "Budget.xlsx", while "Budget.csv" is kept whole and becomes
                        // "Budget.csv.xlsx".
                        var extensionFromFileName = Path.GetExtension(newExcelDocumentVM.FileNameToCreateB.Value);
                        var newFileName = newExcelDocumentVM.FileNameToCreateB.Value;
                        if (!string.IsNullOrEmpty(extensionFromFileName))
                        {
                            if (extensionFromFileName.ToLower() == ".xls" || extensionFromFileName.ToLower() == ".xlsx")
                            {
                                newFileName = Path.GetFileNameWithoutExtension(newExcelDocumentVM.FileNameToCreateB.Value);
                            }
                        }
                        // The final name is written back into the view model, so the caller also
                        // sees it there.
                        newExcelDocumentVM.FileNameToCreateB.Value = newFileName + newFileExtension;
                        // The folder is created when missing, before the length check runs on the
                        // full file path.
                        var selectedFilePathWithName = Path.Combine(SystemManager.RootFolderPathForDocumentManager, folderPath);
                        if (!Directory.Exists(selectedFilePathWithName))
                        {
                            Directory.CreateDirectory(selectedFilePathWithName);
                        }
                        var newFilePath = Path.Combine(selectedFilePathWithName, newExcelDocumentVM.FileNameToCreateB.Value);
                        var validLength = ValidateFolderOrFileNameTask.ValidateFileLength(newFilePath, true);
                        // A path that fails the length check returns false before any office
                        // document is created.
                        if (!validLength)
                        {
                            return false;
                        }

                        // result2 holds the value returned to the caller; the office document
                        // manager's result replaces it in each create branch below.
                        var result2 = validLength;
                        // With the template option on, the workbook is built from
                        // ExcelTemplatePathB combined with the selected template name; otherwise a
                        // blank Excel document is created at newFilePath.
                        if (excelTemplateChooserVM.CreateNewExcelWorkbookFromTemplateB.Value)
                        {
                            if (!string.IsNullOrEmpty(excelTemplateChooserVM.SelectedExcelTemplateB.Value))
                            {

                                var filepath = Path.Combine(excelTemplateChooserVM.ExcelTemplatePathB.Value, excelTemplateChooserVM.SelectedExcelTemplateB.Value);
                                var officeDocumentManager = configurator.Resolve<IOfficeDocumentManager>();
                                result2 = officeDocumentManager.NewExcelWorkbookFromTemplate(OfficeDocumentTypeEnum.Excel, newFilePath, filepath);
                                FileNameWithExtensionB.Value = officeDocumentManager.FileNameWithExtension;
                            }
                        }
                        else
                        {
                            var officeDocumentManager = configurator.Resolve<IOfficeDocumentManager>();

                            result2 = officeDocumentManager.NewOfficeDocument(OfficeDocumentTypeEnum.Excel, newFilePath);
                            FileNameWithExtensionB.Value = officeDocumentManager.FileNameWithExtension;
                        }



                        return result2;
                    }
                }
            }
            catch (Exception exc)
            {
                // Exceptions are logged at debug level, shown with the New_Excel_Document title,
                // and turned into false.
                Log.Debug(exc.Message);
                MessageBox.Ok.Show(exc.Message, ResourcesDocumentManagerModule.New_Excel_Document, DialogServiceIconEnum.Warning, useAsync:false);
                return false;
            }

            return false;
        }

      
    }
}
