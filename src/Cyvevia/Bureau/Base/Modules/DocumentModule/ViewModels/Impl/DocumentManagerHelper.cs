using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.DbFacades;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Data.Tasks.Documents;
using Cyvevia.Bureau.DragDrop;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;

namespace Cyvevia.Bureau.Base.Modules.DocumentModule.ViewModels.Impl
{
    /// <summary>
    /// A Torrorix file brought in gets the client's id in its metadata entry
    /// SystemManager.BureauMetaDataKeyName, which ties it to the client.
    /// </summary>
    public class DocumentManagerHelper : IDocumentManagerHelper
    {
        /// <summary>
        /// The name of the folder of signing cases, anywhere below the client's folder.
        /// </summary>
        private const string PenneoFolderName = "Penneo";

        private readonly ISetupConfigurator configurator;
        private readonly IDocumentFacade documentFacade;
        private readonly IDocumentDbFacade documentDbFacade;
        private readonly IGetNewDocumentObjectTask newDocumentObjectTask;
        private readonly INjFileService njFileService;
        private readonly IGetNjFileMetaData njFileMetaData;

        public DocumentManagerHelper(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
            documentFacade = configurator.Resolve<IDocumentFacade>();
            documentDbFacade = configurator.Resolve<IDocumentDbFacade>();
            newDocumentObjectTask = configurator.Resolve<IGetNewDocumentObjectTask>();
            njFileService = configurator.Resolve<INjFileService>();
            njFileMetaData = configurator.Resolve<IGetNjFileMetaData>();
        }

        public bool FoldersHasChanges { get; private set; }

        /// <summary>
        /// Looks at the folder names of the node's path after the client's id.
        /// </summary>
        public bool IsPenneoNodeOrSubNode(DocumentNode node)
        {
            return node?.Path != null && node.Path.Split('\\').Skip(1).Any(x => string.Equals(x, PenneoFolderName, StringComparison.OrdinalIgnoreCase));
        }

        public void OpenDocument(Document document, string source, Action deleteCallback)
        {
            var path = documentFacade.GetDocumentPath(document);
            if (File.Exists(path))
            {
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            else if (MessageBox.YesNo.UserPressedYes(ResourcesDocumentManagerModule.The_Document_No_Longer_Exists, ResourcesDocumentManagerModule.Remove_The_File_From_Bureau))
            {
                deleteCallback();
            }
        }

        public DocumentNode ProcessAllFilesCopyData(IList<string> files, string folderFullPath, int clientId, DocumentNode node, int adminId)
        {
            FoldersHasChanges = false;
            foreach (var file in files)
            {
                if (Directory.Exists(file))
                {
                    AddFolder(file, folderFullPath, clientId, node, adminId);
                }
                else
                {
                    AddFile(file, folderFullPath, clientId, node, adminId, string.Empty, null);
                }
            }

            return node;
        }

        public DocumentNode ProcessAllFilesDropData(DropInfo dropInfo, string folderFullPath, int clientId, DocumentNode node, int adminId)
        {
            return ProcessDroppedFiles(DroppedFiles(dropInfo), folderFullPath, clientId, node, adminId);
        }

        public DocumentNode ProcessNjFilesDropData(DropInfo dropInfo, string folderFullPath, int clientId, DocumentNode node, int adminId)
        {
            var files = DroppedFiles(dropInfo);
            var others = files.Where(x => !njFileService.IsNjFile(x)).ToList();
            if (others.Any())
            {
                MessageBox.Ok.Show(ResourcesDocumentManagerModule.Only_Cyvevia_Application_Files_Are_Placed_Here + Environment.NewLine + string.Join(Environment.NewLine, others.Select(Path.GetFileName)),
                                   ResourcesDocumentManagerModule.Cyvevia_File_Drop, DialogServiceIconEnum.Warning, useAsync: false);
            }

            return ProcessDroppedFiles(files.Except(others).ToList(), folderFullPath, clientId, node, adminId);
        }

        public void ProcessSingleFileDragDropData(string filePath, string documentNodeFullPath, int clientId, DocumentNode parentDocumentNode, int adminId, Document document, bool isMove)
        {
            FoldersHasChanges = false;
            if (document == null || !isMove)
            {
                AddFile(filePath, documentNodeFullPath, clientId, parentDocumentNode, adminId, document?.Description ?? string.Empty, document?.OperationEndMonth);
                return;
            }

            var fileName = FreeFileName(filePath, documentNodeFullPath, parentDocumentNode);
            File.Move(filePath, Path.Combine(documentNodeFullPath, fileName));
            documentDbFacade.UpdateDocument(document.Id, parentDocumentNode.Id, document.Description, adminId, clientId, document.OperationEndMonth);
            if (fileName != document.FileName)
            {
                documentDbFacade.UpdateDocumentName(document.Id, adminId, fileName);
            }
        }

        private static List<string> DroppedFiles(DropInfo dropInfo)
        {
            return ((System.Windows.DataObject) dropInfo.Data).GetFileDropList().Cast<string>().ToList();
        }

        private DocumentNode ProcessDroppedFiles(List<string> files, string folderFullPath, int clientId, DocumentNode node, int adminId)
        {
            try
            {
                return ProcessAllFilesCopyData(files, folderFullPath, clientId, node, adminId);
            }
            catch (Exception e)
            {
                MessageBox.Ok.Show(e.Message, ResourcesDocumentManagerModule.Error_During_Drag_And_Drop_File, DialogServiceIconEnum.Error, useAsync: false);
                return node;
            }
        }

        /// <summary>
        /// The folder joins the node's folder of the same name, if there is one, or becomes a new
        /// node below it; then its content is brought in.
        /// </summary>
        private void AddFolder(string sourceFolder, string parentFolderFullPath, int clientId, DocumentNode parentNode, int adminId)
        {
            var name = Path.GetFileName(sourceFolder.TrimEnd('\\', '/'));
            DocumentNode node;
            using (var context = configurator.Resolve<IBureauDbContext>())
            {
                node = context.DocumentNodes.FirstOrDefault(x => x.ParentNodeFk == parentNode.Id && x.NodeName.ToLower() == name.ToLower());
                if (node == null)
                {
                    node = new DocumentNode { ClientFk = clientId, ParentNodeFk = parentNode.Id, Path = parentNode.Path + "\\" + name, NodeName = name };
                    context.DocumentNodes.Add(node);
                    context.SaveChanges();
                    FoldersHasChanges = true;
                }
            }

            var folder = Directory.CreateDirectory(Path.Combine(parentFolderFullPath, name)).FullName;
            foreach (var entry in Directory.GetDirectories(sourceFolder))
            {
                AddFolder(entry, folder, clientId, node, adminId);
            }

            foreach (var entry in Directory.GetFiles(sourceFolder))
            {
                AddFile(entry, folder, clientId, node, adminId, string.Empty, null);
            }
        }

        private void AddFile(string sourcePath, string folderFullPath, int clientId, DocumentNode node, int adminId, string description, int? operationEndMonth)
        {
            var fileName = FreeFileName(sourcePath, folderFullPath, node);
            var filePath = Path.Combine(folderFullPath, fileName);
            File.Copy(sourcePath, filePath);
            if (njFileService.IsNjFile(filePath))
            {
                njFileMetaData.AddMetaData(filePath, SystemManager.BureauMetaDataKeyName, clientId.ToString(), out var error);
                if (!string.IsNullOrEmpty(error))
                {
                    MessageBox.Ok.Show(ResourcesDocumentManagerModule.File_Is_Corrupt + " " + fileName, ResourcesDocumentManagerModule.Warning, DialogServiceIconEnum.Warning, useAsync: false);
                }
            }

            documentDbFacade.AddNewDocument(newDocumentObjectTask.Do(fileName, node.Id, adminId, description, operationEndMonth, clientId));
        }

        /// <summary>
        /// The file's name, or the first of name1, name2, … that neither a file in the folder nor a
        /// document of the node has.
        /// </summary>
        private string FreeFileName(string sourcePath, string folderFullPath, DocumentNode node)
        {
            var fileInfo = new FileInfo(sourcePath);
            documentFacade.GetFileNameWithCheck(node, fileInfo, folderFullPath, Path.GetFileNameWithoutExtension(sourcePath), 0, out var fileName);
            return fileName + fileInfo.Extension;
        }
    }
}
