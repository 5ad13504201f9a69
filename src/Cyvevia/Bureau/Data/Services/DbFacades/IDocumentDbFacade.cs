using System.Collections.Generic;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.DbFacades
{
    /// <summary>
    /// The document rows. Methods without a context work on one of their own and save at once.
    /// </summary>
    public interface IDocumentDbFacade
    {
        /// <summary>
        /// The document with its node and its links to communications, agreements and signatures;
        /// null if there is none.
        /// </summary>
        Document GetDocument(IBureauDbContext context, int id);

        /// <summary>
        /// The client's documents checked out by the administrator, with their nodes.
        /// </summary>
        IEnumerable<Document> GetCheckoutedDocuments(IBureauDbContext context, int clientId, int checkoutedById);

        void AddNewDocument(Document document);

        void UpdateDocument(int documentId, int documentNodeFk, string description, int adminId, int clientFk, int? operationEndMonth);

        void UpdateDocumentName(int documentId, int adminId, string newFileName);

        void DeleteDocument(int documentId);
    }
}
