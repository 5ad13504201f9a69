/*
 * Checks the document data facade against a three-level folder tree of client 12 (Archive, 2024,
 * Invoices) that the constructor saves, plus an Archive node of client 13. Each test saves
 * entities through TestSetup and then calls the facade resolved from the same container. Most
 * results are compared by reference, so the facade must hand back the very objects that were
 * saved. The tests cover the client's root node, path lookup, direct children, a document with its
 * node, filtering by administrator, deletion and argument checks.
 */
using System;
using System.Linq;
using Cyvevia.Bureau.Data.Contexts.InMemory;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Unity;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.Data
{
    public class DocumentDataFacadeTests
    {
        private readonly IDocumentDataFacade facade;
        private readonly DocumentNode root;
        private readonly DocumentNode year;
        private readonly DocumentNode invoices;

        public DocumentDataFacadeTests()
        {
            var container = TestSetup.Start();
            // Client 13 gets a root with the same name and the same path shape, so a client 12
            // lookup only passes if it filters on the client.
            TestSetup.Save(new DocumentNode { ClientFk = 13, Path = @"13\Archive", NodeName = "Archive" });
            // Of client 12's nodes, only the root has no ParentNodeFk.
            root = TestSetup.Save(new DocumentNode { ClientFk = 12, Path = @"12\Archive", NodeName = "Archive" });
            year = TestSetup.Save(new DocumentNode { ClientFk = 12, ParentNodeFk = root.Id, Path = @"12\Archive\2024", NodeName = "2024" });
            invoices = TestSetup.Save(new DocumentNode { ClientFk = 12, ParentNodeFk = year.Id, Path = @"12\Archive\2024\Invoices", NodeName = "Invoices" });
            facade = container.Resolve<IDocumentDataFacade>();
        }

        [Fact]
        public void FindsTheClientsRootNode()
        {
            Assert.Same(root, facade.GetParentDocumentNodeForClient(12));
        }

        [Fact]
        public void FindsANodeByPathWhateverItsCase()
        {
            // The path differs from the stored one only in letter case, so the lookup has to
            // compare paths without regard to case.
            Assert.Same(invoices, facade.GetDocumentNode(12, @"12\ARCHIVE\2024\invoices"));
        }

        [Fact]
        public void FindsTheSubNodesOnly()
        {
            // Only year is expected and not its child invoices, so the query must stop at the
            // direct children of the node.
            Assert.Equal(new[] { year }, facade.GetDocumentSubNodes(root.Id).ToArray());
        }

        [Fact]
        public void GetsADocumentWithItsNode()
        {
            var document = TestSetup.Save(new Document { ClientFk = 12, DocumentNodeFk = invoices.Id, FileName = "a.docx" });

            Assert.Equal(@"12\Archive\2024\Invoices", facade.GetDocumentWithDocumentNode(document.Id).DocumentNode.Path);
            Assert.Null(facade.GetDocument(document.Id, true));
        }

        [Fact]
        public void GetsTheDocumentsCheckedOutByOneAdministrator()
        {
            var mine = TestSetup.Save(new Document { ClientFk = 12, DocumentNodeFk = invoices.Id, IsCheckedOut = true, CheckedOutByFk = 5 });
            TestSetup.Save(new Document { ClientFk = 12, DocumentNodeFk = invoices.Id, IsCheckedOut = true, CheckedOutByFk = 6 });
            TestSetup.Save(new Document { ClientFk = 12, DocumentNodeFk = year.Id });

            // Of two checked-out documents, only the one held by administrator 5 should come back.
            // The third document is not checked out, so it must not come back either.
            Assert.Equal(new[] { mine }, facade.GetCheckoutedDocuments(12, 5).ToArray());
        }

        [Fact]
        public void DeletesADocument()
        {
            var document = TestSetup.Save(new Document { ClientFk = 12, DocumentNodeFk = invoices.Id, FileName = "a.docx" });

            facade.DeleteDocument(document.Id);

            // A new context sees the same in-memory data, so this checks the stored records and
            // not a view held by the facade.
            Assert.Empty(new InMemoryBureauDbContext().Documents);
            // The node's Documents collection has to lose the document too, not only the store.
            Assert.Empty(invoices.Documents);
        }

        [Fact]
        public void RefusesAnEmptyPathOrClientIdZero()
        {
            // An empty path and client id 0 are each rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => facade.GetDocumentNode(12, ""));
            Assert.Throws<ArgumentException>(() => facade.GetDocumentNode(0, @"12\Archive"));
        }
    }
}
