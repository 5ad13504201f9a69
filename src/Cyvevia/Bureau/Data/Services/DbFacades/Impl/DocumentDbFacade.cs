/*
 * Document rows through Entity Framework. The two reads run on a context the caller passes in and
 * eager-load related rows with Include. The writes work on the facade's own Context and call Save
 * right after each change. Both updates go through Updated, which stamps UpdatedBy and UpdatedOn
 * before saving.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Cyvevia.Bureau.Base.Data.DbFacades.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.DbFacades.Impl
{
    public class DocumentDbFacade : BaseDataFacade, IDocumentDbFacade
    {
        public DocumentDbFacade(ISetupConfigurator configurator, IBureauDbContext context) : base(configurator, context)
        {
        }

        public Document GetDocument(IBureauDbContext context, int id)
        {
            // Each Include loads one navigation in the same query. Id is the key by convention, so
            // at most one row matches and SingleOrDefault returns null for an unknown id.
            return context.Documents
                .Include(x => x.DocumentNode)
                .Include(x => x.Documents_Communications)
                .Include(x => x.ClientAgreement)
                .Include(x => x.DigitalSignatureDocuments)
                .Include(x => x.DigitalSignatureDocument1)
                .SingleOrDefault(x => x.Id == id);
        }

        public IEnumerable<Document> GetCheckoutedDocuments(IBureauDbContext context, int clientId, int checkoutedById)
        {
            // A row with a null CheckedOutByFk never equals checkoutedById. ToList runs the query
            // now instead of on later enumeration.
            return context.Documents.Include(x => x.DocumentNode)
                .Where(x => x.ClientFk == clientId && x.IsCheckedOut && x.CheckedOutByFk == checkoutedById)
                .ToList();
        }

        public void AddNewDocument(Document document)
        {
            Context.Documents.Add(document);
            Save();
        }

        public void UpdateDocument(int documentId, int documentNodeFk, string description, int adminId, int clientFk, int? operationEndMonth)
        {
            // Single throws when no document has this id, whereas DeleteDocument ignores an
            // unknown id.
            var document = Context.Documents.Single(x => x.Id == documentId);
            document.DocumentNodeFk = documentNodeFk;
            document.Description = description;
            // Setting ClientFk here can move the document to another client together with its
            // node.
            document.ClientFk = clientFk;
            document.OperationEndMonth = operationEndMonth;
            Updated(document, adminId);
        }

        public void UpdateDocumentName(int documentId, int adminId, string newFileName)
        {
            var document = Context.Documents.Single(x => x.Id == documentId);
            document.FileName = newFileName;
            Updated(document, adminId);
        }

        public void DeleteDocument(int documentId)
        {
            // SingleOrDefault with a null check turns an unknown id into a no-op instead of an
            // exception.
            var document = Context.Documents.SingleOrDefault(x => x.Id == documentId);
            if (document != null)
            {
                Context.Documents.Remove(document);
                Save();
            }
        }

        private void Updated(Document document, int adminId)
        {
            document.UpdatedBy = adminId;
            // Local time from DateTime.Now, not UTC; the save follows directly, so the stamp and
            // the edited fields are stored together.
            document.UpdatedOn = DateTime.Now;
            Save();
        }
    }
}
