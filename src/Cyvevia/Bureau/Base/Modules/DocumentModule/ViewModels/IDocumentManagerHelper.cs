using System;
using System.Collections.Generic;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.DragDrop;

namespace Cyvevia.Bureau.Base.Modules.DocumentModule.ViewModels
{
    /// <summary>
    /// Brings files into a client's folder (full path folderFullPath, node node) and opens documents.
    /// Each file is copied in under its name, or the first free one (name1, name2, …), and recorded
    /// as a Document of the node; a folder among the files becomes a folder and node below with
    /// its content.
    /// </summary>
    public interface IDocumentManagerHelper
    {
        /// <summary>
        /// Whether the last Process… call made new folders.
        /// </summary>
        bool FoldersHasChanges { get; }

        /// <summary>
        /// Whether the node is the Penneo folder, which holds the documents of signing cases, or a
        /// folder below it. Documents are not added there by hand.
        /// </summary>
        bool IsPenneoNodeOrSubNode(DocumentNode node);

        /// <summary>
        /// Opens the file with the program the system gives its type. If the file is gone, the user
        /// may remove the document through deleteCallback. source names the asking part.
        /// </summary>
        void OpenDocument(Document document, string source, Action deleteCallback);

        /// <summary>
        /// Returns the node the files went to.
        /// </summary>
        DocumentNode ProcessAllFilesCopyData(IList<string> files, string folderFullPath, int clientId, DocumentNode node, int adminId);

        /// <summary>
        /// As ProcessAllFilesCopyData for the files dropped from outside; a failure is shown.
        /// </summary>
        DocumentNode ProcessAllFilesDropData(DropInfo dropInfo, string folderFullPath, int clientId, DocumentNode node, int adminId);

        /// <summary>
        /// As ProcessAllFilesDropData for Torrorix files only; the other files are named in a message.
        /// </summary>
        DocumentNode ProcessNjFilesDropData(DropInfo dropInfo, string folderFullPath, int clientId, DocumentNode node, int adminId);

        /// <summary>
        /// Brings in one file; with document and isMove, the document's file moves there and its
        /// record to the node, otherwise the file is copied in as a new document with the
        /// description and end month of document, if given.
        /// </summary>
        void ProcessSingleFileDragDropData(string filePath, string documentNodeFullPath, int clientId, DocumentNode parentDocumentNode, int adminId, Document document, bool isMove);
    }
}
