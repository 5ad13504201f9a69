/*
 * Copies a stored document within its own folder and registers the copy. Do gets the source path
 * from the document facade and asks it for a free name built from the original name plus the Copy
 * resource text. It checks the path length and copies the file. For files that njFileService
 * recognises, it rewrites metadata on the copy. Finally it builds a new Document record and adds
 * it through the document database facade. Do returns the new Document, the original document when
 * the path is too long, or null after showing an exception.
 */
using System;
using System.IO;
using log4net;
using System.Reflection;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Base.Services.DialogService.DialogProvider.Factory;
using Cyvevia.Bureau.Base.Helper;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.DbFacades;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Data.Tasks.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;


namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    public class CopyDocumentTask : ICopyDocumentTask
    {
        private IDocumentDbFacade documentDbFacade;
        private IDocumentFacade documentFacade;
        private ISetupConfigurator configurator;
        /// <summary>
        /// Overwritten on each Do call and read only within that call.
        /// </summary>
        private string newFileFullPath;
        private readonly INjFileService njFileService;
        private readonly IGetNjFileMetaData getNjFileMetaData;
        public static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public CopyDocumentTask(ISetupConfigurator configurator, INjFileService njFileService, IGetNjFileMetaData getNjFileMetaData)
        {
            this.configurator = configurator;
            documentDbFacade = configurator.Resolve<IDocumentDbFacade>();
            documentFacade = configurator.Resolve<IDocumentFacade>();
            this.njFileService = njFileService;
            this.getNjFileMetaData = getNjFileMetaData;
        }

        public Document Do(Document documentToCopy, int adminId, int clientId)
        {
            try
            {
                // FileInfo on the source path supplies the directory and extension used for the
                // new name.
                var oldFullPath = documentFacade.GetDocumentPath(documentToCopy);
                var effectedFileInfo = new FileInfo(oldFullPath);
                var existingFileWithoutExtensionName = Path.GetFileNameWithoutExtension(oldFullPath);
                var folderpath = effectedFileInfo.Directory;
                var fileName1 = existingFileWithoutExtensionName + ResourcesDocumentManagerModule.Copy;
                var getNewDocumentObjectTask = configurator.Resolve<IGetNewDocumentObjectTask>();

                string fileName;
                // The facade is given the base name "<name><Copy text>" and returns the chosen
                // name through fileName without an extension; the original extension is appended
                // next.
                documentFacade.GetFileNameWithCheck(documentToCopy.DocumentNode, effectedFileInfo, folderpath.FullName, fileName1, 0, out fileName);
                fileName += effectedFileInfo.Extension;
                // Joined with a backslash to the string form of the source directory.
                newFileFullPath = folderpath + @"\" + fileName;
                var validLength = ValidateFolderOrFileNameTask.ValidateFileLength(newFileFullPath, true);
                if (!validLength)
                {
                    // A path that is too long copies nothing and returns the source document
                    // itself.
                    return documentToCopy;
                }
                // File.Copy is called without the overwrite flag, so an existing target throws,
                // which is handled by the catch below and gives null.
                File.Copy(oldFullPath, newFileFullPath);
                // Metadata is changed only on the copy, before the record is created, so the
                // source file is left as it was.
                RemoveCheckedoutMetadatInfo(newFileFullPath);
                // The new record takes the source's node, description and OperationEndMonth,
                // together with the given admin id and client id.
                var newDocument = getNewDocumentObjectTask.Do(fileName, documentToCopy.DocumentNodeFk, adminId, documentToCopy.Description,
                    documentToCopy.OperationEndMonth, clientId);

                documentDbFacade.AddNewDocument(newDocument);
                return newDocument;

            }
            catch(Exception exc)
            {
                // Shows the full exception text, including the stack, rather than just the
                // message; null is then returned.
                MessageBox.Ok.Show(exc.ToString(), ResourcesDocumentManagerModule.Copy_Document, DialogServiceIconEnum.Warning, useAsync:false);
            }

            return null;
        }

        /// <summary>
        /// For files njFileService accepts, writes the BureauMetaDataKeyName entry with the value
        /// "1" and then removes the checked-out metadata. Each step has its own try, so a failure
        /// in the first still lets the second run. Errors, whether returned or thrown, are shown as
        /// a corrupt-file warning and never stop the copy.
        /// </summary>
        private void RemoveCheckedoutMetadatInfo(string filePath)
        {
            if (njFileService.IsNjFile(filePath))
            {
                string error;
                try
                {
                    getNjFileMetaData.AddMetaData(filePath, SystemManager.BureauMetaDataKeyName, "1", out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        // An error returned through the out parameter is logged at debug level and
                        // shown, while a thrown exception is only shown.
                        Log.Debug(ResourcesDocumentManagerModule.File_Is_Corrupt + @": " + error);
                        MessageBox.Ok.Show(string.Format("{0} {1}",ResourcesDocumentManagerModule.File_Is_Corrupt, Path.GetFileName(filePath)), ResourcesDocumentManagerModule.Warning, DialogServiceIconEnum.Warning, useAsync:false);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Ok.Show(string.Format("{0} {1}", ResourcesDocumentManagerModule.File_Is_Corrupt, Path.GetFileName(filePath)), ResourcesDocumentManagerModule.Warning, DialogServiceIconEnum.Warning, useAsync:false);
                }

                try
                {
                    getNjFileMetaData.RemoveCheckedOutMetadata(filePath, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        Log.Debug(ResourcesDocumentManagerModule.File_Is_Corrupt + @": " + error);

                        MessageBox.Ok.Show(string.Format("{0} {1}",ResourcesDocumentManagerModule.File_Is_Corrupt, Path.GetFileName(filePath)), ResourcesDocumentManagerModule.Warning, DialogServiceIconEnum.Warning, useAsync:false);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Ok.Show(string.Format("{0} {1}", ResourcesDocumentManagerModule.File_Is_Corrupt, Path.GetFileName(filePath)), ResourcesDocumentManagerModule.Warning, DialogServiceIconEnum.Warning, useAsync:false);
                }
            }

        }
    }
}
