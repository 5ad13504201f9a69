using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.Documents
{
    /// <summary>
    /// The folders of the documents, as rows (DocumentNodes) and on disk.
    /// </summary>
    public interface IDocumentFolderFacade
    {
        /// <summary>
        /// root\nodeRelativePath.
        /// </summary>
        string GetFullPath(string nodeRelativePath);

        /// <summary>
        /// The client's top node (without parent), created with its folder when missing; null without
        /// a client.
        /// </summary>
        DocumentNode GetClientRootNode(string clientIdentifier);

        /// <summary>
        /// Whether the node or one below it holds documents.
        /// </summary>
        bool CheckIfDocumentNodeHasDocuments(int documentNodeId);

        /// <summary>
        /// Whether the folder, or one below it, holds visible files that are no document's file or
        /// backup; if so, they are listed in a message.
        /// </summary>
        bool CheckAndShowIfFolderContainsOrphanedFiles(string nodeRelativePath);

        /// <summary>
        /// A new folder in the parent node: its node and, with createFolder, the folder
        /// parentFolderFullPath\folderName on disk.
        /// </summary>
        DocumentNode CreateNewRegularFolder(string uniqueClientIdentifier, string parentFolderFullPath, string folderName, DocumentNode parentNode, bool createFolder);

        /// <summary>
        /// Renames the node; it and the nodes below it get paths starting with newRelativePath. With
        /// renameFolder the folder on disk is renamed first.
        /// </summary>
        DocumentNode UpdateDocumentNodeName(string newName, DocumentNode documentNode, string newRelativePath, bool renameFolder);

        /// <summary>
        /// Deletes the node and the nodes below it, and with deleteFromFile first their folder.
        /// </summary>
        void DeleteDocumentNode(IBureauDbContext context, int documentNodeId, bool deleteFromFile);

        /// <summary>
        /// Puts the node under another parent; it and the nodes below it get paths starting with
        /// newRelativePath. The folder itself is moved by the caller.
        /// </summary>
        void UpdateDocumentNodeParentNode(int documentNodeId, int newParentNodeId, string newRelativePath);
    }
}
