/*
 * Lets the user pick one or more existing files and hands them, with the target folder, client id
 * and admin id, to the document manager helper. The helper copies the files in and returns the
 * updated parent node. Do checks its inputs first, then shows a multi-select open dialog. It
 * reports problems through a message box rather than throwing. Its bool result tells the caller
 * whether the add went through, and the out parameter always holds a node: the one passed in
 * unless the helper returned another.
 */
using System;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Base.Services.DialogService.DialogProvider.Factory;
using Cyvevia.Bureau.Base.Modules.DocumentModule.ViewModels;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Tasks.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Microsoft.Win32;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    public class AddExistingFilesTask : IAddExistingFilesTask 
    {
        private readonly ISetupConfigurator configurator;
        private readonly IDocumentManagerHelper documentManagerHelper;
        private IGetNewDocumentObjectTask newDocumentObjectTask;

        public AddExistingFilesTask(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
            newDocumentObjectTask = this.configurator.Resolve<IGetNewDocumentObjectTask>();
            documentManagerHelper = this.configurator.Resolve<IDocumentManagerHelper>();
        }

        /// <summary>
        /// Returns true only when the user confirmed the dialog and ProcessAllFilesCopyData
        /// completed; a missing input, a cancelled dialog or any exception gives false.
        /// </summary>
        public bool Do(DocumentNode documentNodeObject, string folderNodePath, int adminId, int clientId, out DocumentNode parentDocumentNode)
        {
            // Assigned before any early return so the out parameter is set on every path; callers
            // get the original node back when nothing was added.
            parentDocumentNode = documentNodeObject;
            // A null node or an empty folder path stops here with an informational prompt, before
            // any file dialog opens.
            if (string.IsNullOrEmpty(folderNodePath) || documentNodeObject == null)
            {
                MessageBox.Ok.Show(string.Format(ResourcesDocumentManagerModule.Select_Folder), "", DialogServiceIconEnum.Information, useAsync:false);
                return false;
            }

            var openFileDialog = new OpenFileDialog
            {
                Title = ResourcesDocumentManagerModule.Add_Document + ":",
                ShowReadOnly = false,
                CheckFileExists = true,
                Multiselect = true
            } ;

            var result = openFileDialog.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true counts as confirmation, so
            // cancelling or closing the dialog falls through to the final false.
            if (result.HasValue && result.Value)
            {
                try
                {
                    var fileNames = openFileDialog.FileNames;
                    parentDocumentNode = documentManagerHelper.ProcessAllFilesCopyData(fileNames, folderNodePath, clientId, documentNodeObject, adminId);
                    return true;
                }
                catch (Exception e)
                {
                    // Exceptions from the copy are shown to the user with their message and
                    // swallowed; parentDocumentNode then still holds the node passed in.
                    MessageBox.Ok.Show(e.Message,ResourcesDocumentManagerModule.Add_Document, DialogServiceIconEnum.Warning, useAsync:false);
                    return false;
                }
                
            }
           
            return false;
        }

 

        private Document GetNewDocument(OpenFileDialog openFileDialog)
        {
            var document = new Document {FileName = openFileDialog.SafeFileName, CreatedOn = DateTime.Now, UpdatedOn = DateTime.Now};

           return document;
        }
    }
    }
