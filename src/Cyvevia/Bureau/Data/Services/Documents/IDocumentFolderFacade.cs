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
        /// Deletes the node and the nodes below it, and with deleteFromFile first their folder.
        /// </summary>
        void DeleteDocumentNode(IBureauDbContext context, int documentNodeId, bool deleteFromFile);

        /// <summary>
        /// Puts the node under another parent; it and the nodes below it get paths starting with
        /// newRelativePath. The folder itself is moved by the caller.
        /// </summary>
        void UpdateDocumentNodeParentNode(int documentNodeId, int newParentNodeId, string newRelativePath);

        /// <summary>
        /// Adds the client's folder folderName under parentNode, whose folder on disk is
        /// parentFullPath, and with createOnDisk makes that folder; returns the new node.
        /// </summary>
        DocumentNode CreateNewRegularFolder(string uniqueClientIdentifier, string parentFullPath, string folderName, DocumentNode parentNode, bool createOnDisk);

        /// <summary>
        /// Gives the node newName and the path newRelativePath, and the nodes below it paths starting
        /// with it; with renameOnDisk it first renames the folder. Returns the renamed node.
        /// </summary>
        DocumentNode UpdateDocumentNodeName(string newName, DocumentNode documentNode, string newRelativePath, bool renameOnDisk);
    }
}
