/*
 * Reads and writes documents and document nodes, querying the Context supplied by the base class
 * and delegating some lookups, the checked-out listing and deletion to an IDocumentDbFacade
 * resolved once in the constructor. SaveDocumentNode commits at once, while other changes wait for
 * SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Cyvevia.Bureau.Base.Data.DbFacades.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Data.Impl
{
    public class DocumentDataFacade : BaseDataFacade, IDocumentDataFacade
    {
        private readonly IDocumentDbFacade documentDbFacade;

        public DocumentDataFacade(ISetupConfigurator configurator, IBureauDbContext context) : base(configurator, context)
        {
            documentDbFacade = configurator.Resolve<IDocumentDbFacade>();
        }

        public Document GetDocument(int id, bool? isCheckouted = null)
        {
            // With a value, the lookup also filters on checkout state and loads DocumentNode, so
            // GetDocument(5, true) returns null when document 5 is not checked out; without one,
            // the facade decides what is loaded.
            if (isCheckouted.HasValue)
            {
                return Context.Documents.Include(x => x.DocumentNode).SingleOrDefault(x => x.Id == id && x.IsCheckedOut == isCheckouted);
            }

            return documentDbFacade.GetDocument(Context, id);
        }

        public Document GetDocumentWithDocumentNode(int id)
        {
            return Context.Documents.Include(x => x.DocumentNode).SingleOrDefault(x => x.Id.Equals(id));
        }

        public DocumentNode GetDocumentNode(int id)
        {
            return Context.DocumentNodes.SingleOrDefault(x => x.Id.Equals(id));
        }

        public DocumentNode GetParentDocumentNodeForClient(int clientId)
        {
            // The client's root node is the one with no parent; SingleOrDefault throws if a client
            // has more than one such node.
            return Context.DocumentNodes.SingleOrDefault(x => x.ClientFk == clientId && x.ParentNodeFk == null);
        }

        public DocumentNode GetDocumentNode(int clientId, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("path is null or empty");
            }

            if (clientId <= 0)
            {
                throw new ArgumentException("invalid clientId: " + clientId);
            }

            // Both sides are lowercased, so "Invoices/A" matches a stored "invoices/a".
            return Context.DocumentNodes.SingleOrDefault(x => x.ClientFk == clientId && x.Path.ToLower() == path.ToLower());
        }

        public void SaveDocumentNode(DocumentNode documentNode)
        {
            Context.DocumentNodes.Add(documentNode);
            // SaveChanges commits every pending change tracked by this context, not only the added
            // node.
            Context.SaveChanges();
        }

        public IEnumerable<DocumentNode> GetDocumentSubNodes(int parentId)
        {
            // The query is deferred and runs only when enumerated, so the context must still be
            // alive then.
            return Context.DocumentNodes.Where(x => x.ParentNodeFk == parentId);
        }

        public IEnumerable<Document> GetCheckoutedDocuments(int clientId, int checkoutedById)
        {
            return documentDbFacade.GetCheckoutedDocuments(Context, clientId, checkoutedById);
        }

        public void DeleteDocument(int id)
        {
            documentDbFacade.DeleteDocument(id);
        }
       
        public bool HasAdminCheckoutedDocuments(int id)
        {
            // True when any document, for any client, is checked out by the user with this id.
            return Context.Documents.Any(x => x.CheckedOutByFk == id);
        }

        public void SaveChanges()
        {
            Save();
        }
    }
}
