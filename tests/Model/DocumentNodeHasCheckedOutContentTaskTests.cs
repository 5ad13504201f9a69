/*
 * Tests the task that reports whether a node, or any node below it, holds a checked-out document.
 * The tree is three levels of client 12, and its middle node already holds a document that is not
 * checked out.
 */
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks;
using Unity;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.Model
{
    public class DocumentNodeHasCheckedOutContentTaskTests
    {
        private readonly IDocumentNodeHasCheckedOutContentTask task;
        private readonly DocumentNode root;
        private readonly DocumentNode invoices;

        public DocumentNodeHasCheckedOutContentTaskTests()
        {
            var container = TestSetup.Start();
            root = TestSetup.Save(new DocumentNode { ClientFk = 12, Path = @"12\Archive", NodeName = "Archive" });
            var year = TestSetup.Save(new DocumentNode { ClientFk = 12, ParentNodeFk = root.Id, Path = @"12\Archive\2024", NodeName = "2024" });
            invoices = TestSetup.Save(new DocumentNode { ClientFk = 12, ParentNodeFk = year.Id, Path = @"12\Archive\2024\Invoices", NodeName = "Invoices" });
            // This document is not checked out, so on its own it must not make the tree count as
            // having checked-out content.
            TestSetup.Save(new Document { ClientFk = 12, DocumentNodeFk = year.Id, FileName = "a.docx" });
            task = container.Resolve<IDocumentNodeHasCheckedOutContentTask>();
        }

        [Fact]
        public void SeesACheckedOutDocumentTwoFoldersDown()
        {
            // The checked-out document sits in invoices, two levels below root, so the task has to
            // look past the root's direct children.
            TestSetup.Save(new Document { ClientFk = 12, DocumentNodeFk = invoices.Id, FileName = "b.docx", IsCheckedOut = true, CheckedOutByFk = 5 });

            Assert.True(task.Get(root));
        }

        [Fact]
        public void SeesNoneInACleanTree()
        {
            Assert.False(task.Get(root));
        }
    }
}
