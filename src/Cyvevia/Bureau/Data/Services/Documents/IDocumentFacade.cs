using System.IO;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.Documents
{
    /// <summary>
    /// The files of the documents.
    /// </summary>
    public interface IDocumentFacade
    {
        /// <summary>
        /// root\node path\file name.
        /// </summary>
        string GetDocumentPath(Document document);

        /// <summary>
        /// As GetDocumentPath(document), reading a node not yet loaded through the given context.
        /// </summary>
        string GetDocumentPath(IBureauDbContext context, Document document);

        /// <summary>
        /// The backup beside the file: "report.docx" has "report.~doc"; null without an extension.
        /// </summary>
        string GetBackUpFilePath(Document document);

        /// <summary>
        /// Whether another program holds the file so that it can't be opened for reading alone.
        /// </summary>
        bool IsFileLocked(string fullPath);

        /// <summary>
        /// Whether the existing file can't be opened alone for writing (for reading if read-only).
        /// </summary>
        bool IsFileInUseBadMethodWithReadWriteAccess(string filePath);

        /// <summary>
        /// Renames the document, and its file when oldFullPath exists; returns it with its node.
        /// </summary>
        Document UpdateDocumentName(int documentId, int adminId, string newFileName, string oldFullPath, string newFullPath);

        /// <summary>
        /// The first of baseFileName+counter, baseFileName+(counter+1), … (counter 0 meaning the bare
        /// name) that, with fileInfo's extension, names neither a file in folderPath nor a document of
        /// the node.
        /// </summary>
        void GetFileNameWithCheck(DocumentNode node, FileInfo fileInfo, string folderPath, string baseFileName, int counter, out string fileName);
    }
}
