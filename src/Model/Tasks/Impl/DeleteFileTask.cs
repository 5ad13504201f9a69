/*
 * Deletes a document's file from disk and then its database record. Do refuses when the document
 * facade reports the file as in use. Otherwise it clears a read-only flag and deletes the file.
 * When the file is already missing it skips the disk step, so the record can still be removed. An
 * IOException becomes a warning and false; any other exception is rethrown wrapped.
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
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    public class DeleteFileTask : IDeleteFileTask
    {
        private readonly ISetupConfigurator configurator;
        private readonly INjFileService njFileService;
        private IDocumentFacade documentFacade;
        private readonly IDocumentDataFacade documentDataFacade;
        public static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public DeleteFileTask(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
            njFileService = configurator.Resolve<INjFileService>();
            documentFacade = configurator.Resolve<IDocumentFacade>();
            documentDataFacade = configurator.Resolve<IDocumentDataFacade>();
        }

        /// <summary>
        /// Returns true once the record has been deleted, and false when the file is in use or an
        /// IOException occurs.
        /// </summary>
        public bool Do(string filePath, Document selectedDocument, DocumentNode documentNode)
        {
            try
            {

                // Checked first so that a file held open produces a specific message before any
                // delete is attempted.
                if (documentFacade.IsFileInUseBadMethodWithReadWriteAccess(filePath))
                {
                    var message = ResourcesDocumentManagerModule.File_Already_Inuse_By_Another_Application;
                    MessageBox.Ok.Show(message, ResourcesDocumentManagerModule.Delete_File, DialogServiceIconEnum.Warning, useAsync:false);
                    return false;
                }

                if (File.Exists(filePath))
                {
                    // File.Delete throws for a read-only file, so the flag is cleared first.
                    FileHelper.RemoveReadOnlyFlag(filePath);
                    File.Delete(filePath);
                }

                // The record is deleted after the file, so a file that could not be deleted keeps
                // its record.
                documentDataFacade.DeleteDocument(selectedDocument.Id);
                
                


                return true;
            }
            catch(IOException ioExc)
            {
                // Any IOException from the try block is logged and reported as the file being used
                // by another process; nothing is rethrown.
                Log.Debug(ioExc.Message);
                var message = ResourcesDocumentManagerModule.File_Cannot_Deleted_Is_Used_By_Another_Process;
                MessageBox.Ok.Show(message, ResourcesDocumentManagerModule.Delete_File, DialogServiceIconEnum.Warning, useAsync:false);
                return false;
            }
            catch (Exception exc)
            {
                // Other exceptions are rethrown wrapped with the original as InnerException, so
                // callers must handle them.
                throw new Exception(exc.Message, exc);
            }
        }

 
    }
}
