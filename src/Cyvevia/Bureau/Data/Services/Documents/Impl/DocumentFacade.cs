/*
 * Maps Document rows to files under the document root and tests those files. GetDocumentPath joins
 * the root folder, the node's relative path and the file name, and GetBackUpFilePath derives a
 * sibling name from that path. The lock checks try an exclusive open through CanOpenAlone.
 * UpdateDocumentName moves the file before it saves the new name, and GetFileNameWithCheck picks a
 * name that is free on disk and among the node's documents.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using Cyvevia.Bureau.Base.Data.DbFacades.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.Documents.Impl
{
    public class DocumentFacade : BaseDataFacade, IDocumentFacade
    {
        public DocumentFacade(ISetupConfigurator configurator, IBureauDbContext context) : base(configurator, context)
        {
        }

        public string GetDocumentPath(Document document)
        {
            return GetDocumentPath(Context, document);
        }

        public string GetDocumentPath(IBureauDbContext context, Document document)
        {
            // Uses the loaded DocumentNode when there is one, else looks the node up by
            // DocumentNodeFk; Single throws when no node has that id.
            var node = document.DocumentNode ?? context.DocumentNodes.Single(x => x.Id == document.DocumentNodeFk);
            return Path.Combine(SystemManager.RootFolderPathForDocumentManager, node.Path, document.FileName);
        }

        public string GetBackUpFilePath(Document document)
        {
            var path = GetDocumentPath(document);
            var extension = Path.GetExtension(path);
            if (string.IsNullOrEmpty(extension))
            {
                return null;
            }

            // Keeps every character of the extension after the dot except the last one, behind
            // ".~": "report.docx" becomes "report.~doc". A file without an extension has no backup
            // path.
            return Path.ChangeExtension(path, ".~" + extension.Substring(1, extension.Length - 2));
        }

        public bool IsFileLocked(string fullPath)
        {
            // A missing file counts as not locked.
            return File.Exists(fullPath) && !CanOpenAlone(fullPath, FileAccess.Read);
        }

        public bool IsFileInUseBadMethodWithReadWriteAccess(string filePath)
        {
            // A read-only file is tested with read access only, any other file with read-write
            // access.
            return File.Exists(filePath) && !CanOpenAlone(filePath, new FileInfo(filePath).IsReadOnly ? FileAccess.Read : FileAccess.ReadWrite);
        }

        public Document UpdateDocumentName(int documentId, int adminId, string newFileName, string oldFullPath, string newFullPath)
        {
            // The file is moved before the row changes, so the stored name stays as it was when
            // File.Move throws, for example because the target exists. When the old file is
            // missing, only the name in the database changes.
            if (File.Exists(oldFullPath) && oldFullPath != newFullPath)
            {
                File.Move(oldFullPath, newFullPath);
            }

            var document = Context.Documents.Include(x => x.DocumentNode).Single(x => x.Id == documentId);
            document.FileName = newFileName;
            document.UpdatedBy = adminId;
            document.UpdatedOn = DateTime.Now;
            Save();
            return document;
        }

        public void GetFileNameWithCheck(DocumentNode node, FileInfo fileInfo, string folderPath, string baseFileName, int counter, out string fileName)
        {
            // Counter 0 tries the bare name first. With baseFileName "scan", extension ".pdf", and
            // "scan.pdf" and "scan1.pdf" taken, the loop ends with fileName "scan2". Only the
            // extension of fileInfo is used.
            fileName = counter == 0 ? baseFileName : baseFileName + counter;
            var name = fileName + fileInfo.Extension;
            // Checks the disk and also the names of the node's documents, ignoring case.
            while (File.Exists(Path.Combine(folderPath, name)) || node.Documents.Any(x => string.Equals(x.FileName, name, StringComparison.OrdinalIgnoreCase)))
            {
                fileName = baseFileName + ++counter;
                name = fileName + fileInfo.Extension;
            }
        }

        private static bool CanOpenAlone(string path, FileAccess access)
        {
            try
            {
                // FileShare.None makes the open fail while any other handle is open on the file.
                // Only IOException is caught, so other exceptions reach the caller.
                using (File.Open(path, FileMode.Open, access, FileShare.None))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
