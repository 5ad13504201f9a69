/*
 * Moves a stored document into another folder node. Do finds the file on disk under the document
 * manager root, using the document's current node path. It clears the file's read-only flag and
 * hands the rest of the work to the helper's single-file drag-drop processing. The private helpers
 * check whether an Nj file fits the target node's fiscal year and show an error dialog on a
 * mismatch. A Skatt file is judged by the year in its name; any other file by its end month and
 * file metadata. FileExistDialogBox asks the user whether to replace an existing file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using Cyvevia.Base.Services;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.MessageBox;
using Cyvevia.Bureau.Base.Helper;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks.Impl;
using Cyvevia.Bureau.Base.Modules.DocumentModule.ViewModels;
using Cyvevia.Bureau.Base.OtherRelatedHelper;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.DbFacades;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using static Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks.Impl.ValidateFolderOrFileNameTask;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    public class MoveDocumentTask : IMoveDocumentTask
    {
        private readonly IDocumentDbFacade docDbFacade;
        private readonly IDocumentFacade documentFacade;
        private readonly IDocumentManagerHelper documentManagerHelper;
        private readonly IGetNjFileMetaData getNjFileMetaDataService;
        private readonly INjFileService njFileService;
        private readonly IConvertPeriodDescriptionService convertPeriodDescriptionService;
        private readonly IDocumentFolderFacade documentFolderFacade;

        /// <summary>
        /// Every dependency is resolved from the configurator at construction, so each must already
        /// be registered when the task is created.
        /// </summary>
        public MoveDocumentTask(ISetupConfigurator configurator)
        {
            convertPeriodDescriptionService = configurator.Resolve<IConvertPeriodDescriptionService>();
            docDbFacade = configurator.Resolve<IDocumentDbFacade>();
            documentFacade = configurator.Resolve<IDocumentFacade>();

            documentManagerHelper = configurator.Resolve<IDocumentManagerHelper>();          
            njFileService = configurator.Resolve<INjFileService>();
            getNjFileMetaDataService = configurator.Resolve<IGetNjFileMetaData>();
            documentFolderFacade = configurator.Resolve<IDocumentFolderFacade>();
        }

        /// <summary>
        /// Returns silently when no file exists at root + node path + file name. For example, root
        /// "D:\Docs", node path "C1\2023" and "a.pdf" give "D:\Docs\C1\2023\a.pdf".
        /// </summary>
        public void Do(Document selectedDocument,
                       DocumentNode parentDocumentNode, string documentNodeFullPath, int clientId, int adminId)
        {
            string docFilePath = Path.Combine(SystemManager.RootFolderPathForDocumentManager, selectedDocument.DocumentNode.Path, selectedDocument.FileName);

            if (!File.Exists(docFilePath))
            {
                return;
            }

            // Runs before the helper is called, so the file the helper receives already has its
            // read-only attribute cleared.
            FileHelper.RemoveReadOnlyFlag(docFilePath);

            // The selected Document and a true flag are passed along with the target node and its
            // full path. The helper decides how the move and the record update are carried out.
            documentManagerHelper.ProcessSingleFileDragDropData(docFilePath,
                                                                    documentNodeFullPath,
                                                                    clientId,
                                                                    parentDocumentNode,
                                                                    adminId,
                                                                    selectedDocument, true);
           
        }

        /// <summary>
        /// Returns false, with no message, when the target node has no fiscal year. Otherwise a
        /// Skatt file is judged by the year in its file name, and any other file by comparing the
        /// year derived from OperationEndMonth with the fiscal year's end year.
        /// </summary>
        private bool CanMoveNjDocumentWithEndMonth(Document selectedDocument, DocumentNode selectedDocumentNode, int clientId, Dictionary<string, string> dictionaryMetaData, string selectedDocFullPath)
        {
            string fileYear = convertPeriodDescriptionService.GetYearFromOperationEndMonth(selectedDocument.OperationEndMonth.ToString());
            if (selectedDocumentNode.FiscalYear == null)
            {
                return false;
            }

            if (njFileService.CheckIfNjFileIsSkatt(selectedDocument.FileName))
            {
                return CanMoveIfSkattFile(selectedDocument, selectedDocumentNode);
            }
            else
            {
                // The years are compared as strings. For example, fileYear "2022" against a fiscal
                // year ending in 2023 ("2023") is a mismatch, and the move is refused.
                if (fileYear != selectedDocumentNode.FiscalYear.EndDate.Year.ToString())
                {
                    DateTime? selectedDocumentNodeStartDate = null;
                    DateTime? selectedDocumentNodeEndDate = null;
                    string selectedDocumentNodeYear;
                    // Metadata is read here only to put the document's own fiscal year into the
                    // error text. Its dates do not change the result.
                    string fiscalYearInMetaDataStr =
                            getNjFileMetaDataService.GetFiscalYear(dictionaryMetaData, selectedDocFullPath, out selectedDocumentNodeStartDate,
                                                                   out selectedDocumentNodeEndDate,
                                                                   out selectedDocumentNodeYear);

                    WroungFiscalYearMessage(selectedDocument.FileName, selectedDocumentNode.NodeName,
                                            fiscalYearInMetaDataStr, selectedDocumentNode.FiscalYear.Name);

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Used when the document has no end month, so the dates come from the file metadata. The
        /// node's FiscalYear is read without a null check, so the node passed in must have one.
        /// </summary>
        private bool CanMoveNjDocumentWithNoEndMonth(Dictionary<string, string> dictionaryMetaData, Document selectedDocument, DocumentNode selectedDocumentNode, string selectedDocFullPath)
        {            
            DateTime? selectedDocumentNodeStartDate = null;
            DateTime? selectedDocumentNodeEndDate= null;
            string selectedDocumentNodeYear;

            if (njFileService.CheckIfNjFileIsSkatt(selectedDocument.FileName))
            {
                return CanMoveIfSkattFile(selectedDocument, selectedDocumentNode);
            }

            string fiscalYearInMetaDataStr = getNjFileMetaDataService.GetFiscalYear(dictionaryMetaData, selectedDocFullPath,
                                                                                    out selectedDocumentNodeStartDate,
                                                                                    out selectedDocumentNodeEndDate,
                                                                                    out selectedDocumentNodeYear);

            FiscalYear selectedDocumentNodeFiscalYr = selectedDocumentNode.FiscalYear;

            // Comparisons on DateTime? are false when either side is null. So a file whose
            // metadata gives no start or end date passes this range check.
            if (selectedDocumentNodeStartDate < selectedDocumentNode.FiscalYear.StartDate ||
                selectedDocumentNodeEndDate > selectedDocumentNode.FiscalYear.EndDate)
            {
                WroungFiscalYearMessage(selectedDocument.FileName, selectedDocumentNode.NodeName,
                                        fiscalYearInMetaDataStr, selectedDocumentNodeFiscalYr.Name);

                return false;
            }

            // This changes the passed Document: when it has no end month and the metadata gives an
            // end date, the end month is filled in from that date.
            if (!selectedDocument.OperationEndMonth.HasValue && selectedDocumentNodeEndDate.HasValue)
            {
                selectedDocument.OperationEndMonth = convertPeriodDescriptionService.GetEndMonthFromDate(selectedDocumentNodeEndDate.Value);
            }

            return true;
        }

        /// <summary>
        /// Compares the year taken from the file name with the node's fiscal-year end year as
        /// integers. For example, 2022 against a fiscal year ending in 2023 shows the error and
        /// returns false.
        /// </summary>
        private bool CanMoveIfSkattFile(Document selectedDocument, DocumentNode selectedDocumentNode)
        {
            int yearFromName = njFileService.GetSkattYearByFileName(selectedDocument.FileName);
            if (yearFromName != selectedDocumentNode.FiscalYear.EndDate.Year)
            {
                WroungFiscalYearMessage(selectedDocument.FileName, selectedDocumentNode.NodeName,
                        yearFromName.ToString(), selectedDocumentNode.FiscalYear.Name);

                return false;
            }
            return true;
        }

        /// <summary>
        /// Formats the error with the file name, the document's year and the node's fiscal-year
        /// name as arguments 0, 1 and 2.
        /// </summary>
        private void WroungFiscalYearMessage(string documentName, string documentNodeName, string documentFiscalYear, string documentNodeFiscalYear)
        {
            string wrongFiscalYearMessage = ResourcesDocumentManagerModule.Can_Not_Save_Cyvevia_File_In_Wrong_FiscalYear;
            DialogProvider.MessageBox.Ok.Show(string.Format(wrongFiscalYearMessage, documentName, documentFiscalYear, documentNodeFiscalYear)
                                              , ResourcesDocumentManagerModule.Move_File
                                              , DialogServiceIconEnum.Error);
        }

        /// <summary>
        /// No is the default button. The method returns true when the user answers No and false
        /// when the answer is Yes.
        /// </summary>
        private bool FileExistDialogBox(string fileName)
        {
            string message = string.Format(ResourcesDocumentManagerModule.Folder_Already_Has_Same_File_Do_You_Want_To_Replace, fileName);

            YesNoDialogResult dialogResult = DialogProvider.MessageBox.YesNo.Show(message, ResourcesDocumentManagerModule.Replace_File, YesNoDialogResult.No, DialogServiceIconEnum.Question);

            if (dialogResult == YesNoDialogResult.No)
            {
                return true;
            }
            return false;
        }
    }
}
