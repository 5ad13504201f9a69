/*
 * Declares reads of documents and nodes by id, client and path, a node's children and a client's
 * checked-out documents, together with node saving, document deletion and a separate SaveChanges.
 */
using System.Collections.Generic;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure
{
    /// <summary>
    /// Documents and folders on one database context.
    /// </summary>
    public interface IDocumentDataFacade
    {
        Document GetDocument(int id, bool? isCheckouted = null);

        Document GetDocumentWithDocumentNode(int id);

        /// <summary>
        /// Overloaded: one overload finds a node by its id, the other by client and path.
        /// </summary>
        DocumentNode GetDocumentNode(int id);

        DocumentNode GetParentDocumentNodeForClient(int clientId);

        DocumentNode GetDocumentNode(int clientId, string path);

        void SaveDocumentNode(DocumentNode documentNode);

        IEnumerable<DocumentNode> GetDocumentSubNodes(int parentId);

        IEnumerable<Document> GetCheckoutedDocuments(int clientId, int checkoutedById);

        void DeleteDocument(int id);

        bool HasAdminCheckoutedDocuments(int id);

        void SaveChanges();
    }
}
