/*
 * Exercises checkout and checkin of archived documents on real files. The constructor saves a
 * client with two nested nodes and writes each document's archive file with its own name as
 * content. It then resolves the checkout facade, wires its DocumentDataFacade and stores a new
 * temp folder as administrator 5's checkout path. CheckOutBoth copies both files into that folder.
 * Tests then edit, delete or lock the local copies before they open the checkin view model or
 * undo. The helpers at the bottom derive the archive and local paths, so assertions can read both
 * sides.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvevia.Bureau.Data.Contexts.InMemory;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Facades;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Unity;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.Model
{
    /// <summary>
    /// Administrator 5 checks out a.docx (folder Archive\2024) and b.xlsx (folder Archive) of a
    /// client to a temporary checkout folder, and checks them back in.
    /// </summary>
    public class CheckoutTests
    {
        private const int AdminId = 5;
        private readonly IUnityContainer container;
        private readonly ICheckoutFacade facade;
        private readonly Person client;
        private readonly Document a;
        private readonly Document b;
        /// <summary>
        /// The name is random, so each test instance gets its own checkout folder under the temp
        /// folder.
        /// </summary>
        private readonly string checkoutPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public CheckoutTests()
        {
            container = TestSetup.Start();
            TestSetup.LogIn(container, AdminId);
            client = TestSetup.Save(new Person());
            var archive = TestSetup.Save(new DocumentNode { ClientFk = client.Id, Path = client.Id + @"\Archive" });
            var year = TestSetup.Save(new DocumentNode { ClientFk = client.Id, ParentNodeFk = archive.Id, Path = client.Id + @"\Archive\2024" });
            a = AddDocument(year, "a.docx");
            b = AddDocument(archive, "b.xlsx");
            facade = container.Resolve<ICheckoutFacade>();
            facade.DocumentDataFacade = container.Resolve<IDocumentDataFacade>();
            // Stores checkoutPath for administrator 5, and CheckoutFiles copies under that folder.
            facade.SetNewCheckoutPath(AdminId, checkoutPath, new InMemoryBureauDbContext());
        }

        [Fact]
        public void CheckingOutTwoDocumentsCopiesBothAndMarksBoth()
        {
            CheckOutBoth();

            // The local copy lies under checkoutPath, then the client id, then the node path
            // without its leading client id. For client id 7, a.docx lands at
            // checkoutPath\7\Archive\2024\a.docx.
            Assert.Equal("a.docx", File.ReadAllText(Path.Combine(checkoutPath, client.Id.ToString(), "Archive", "2024", "a.docx")));
            Assert.Equal("b.xlsx", File.ReadAllText(Path.Combine(checkoutPath, client.Id.ToString(), "Archive", "b.xlsx")));
            Assert.All(new[] { a, b }, x => Assert.True(x.IsCheckedOut && x.CheckedOutByFk == AdminId));
            // The checksum saved at checkout equals the facade's hash of the archive file as it
            // was when copied.
            Assert.Equal(facade.GetFileHash(ArchiveFile(a)), a.CheckedOutCheckSum);
        }

        [Fact]
        public void OnlyTheEditedFileIsChangedAndItsCheckinWritesItBack()
        {
            CheckOutBoth();
            // Only a's local copy is rewritten. b's copy stays exactly as it was checked out, so
            // the dialog has to tell the two apart.
            File.WriteAllText(LocalFile(a), "edited");
            var vm = OpenCheckinDialog();

            Assert.False(Row(vm, a).FileUnchanged);
            Assert.True(Row(vm, b).FileUnchanged);
            Assert.Equal(ResourcesDocumentManagerModule.Ok, Row(vm, a).Status);
            Assert.Equal(ResourcesDocumentManagerModule.Ok_Without_Changing_File, Row(vm, b).Status);
            vm.OkCommand.Execute(null);

            Assert.Equal("edited", File.ReadAllText(ArchiveFile(a)));
            Assert.False(a.IsCheckedOut);
            Assert.Null(a.CheckedOutByFk);
        }

        [Fact]
        public void ADocumentWithoutItsLocalFileIsNotCheckedIn()
        {
            CheckOutBoth();
            // With b's local copy gone, b stays checked out after OK, while a is still checked in.
            File.Delete(LocalFile(b));
            var vm = OpenCheckinDialog();

            Assert.False(Row(vm, b).IsFileExist);
            vm.OkCommand.Execute(null);

            Assert.True(b.IsCheckedOut);
            Assert.False(a.IsCheckedOut);
        }

        [Fact]
        public void ALockedLocalFileIsReportedAsLocked()
        {
            CheckOutBoth();
            // FileShare.None holds an exclusive handle for the whole block, so the dialog is
            // opened inside it to see the lock.
            using (new FileStream(LocalFile(a), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                var row = Row(OpenCheckinDialog(), a);

                Assert.True(row.IsFileLocked);
                // A locked row is not selected for checkin.
                Assert.False(row.DoCheckin);
            }
        }

        [Fact]
        public void UndoClearsTheCheckoutAndLeavesTheArchiveFile()
        {
            CheckOutBoth();
            File.WriteAllText(LocalFile(a), "edited");

            // Undo clears the checkout state but does not copy the edited local file back, so the
            // archive keeps its original content.
            Assert.Equal(CheckoutFacadeResultEnum.Ok, facade.UndoFileCheckout(a.Id));
            Assert.Equal("a.docx", File.ReadAllText(ArchiveFile(a)));
            Assert.False(a.IsCheckedOut);
            Assert.Null(a.CheckedOutCheckSum);
        }

        [Fact]
        public void ADocumentWithoutItsArchiveFileIsASafeFailure()
        {
            // b's archive file is removed before the checkout. b therefore fails and is reported
            // in safeFails, while a is still checked out.
            File.Delete(ArchiveFile(b));
            facade.CheckoutFiles(new List<int> { a.Id, b.Id }, client, out var safeFails, out var unsafeFails, out var locked);

            Assert.Equal(new[] { b.Id }, safeFails);
            Assert.False(b.IsCheckedOut);
            Assert.True(a.IsCheckedOut);
        }

        [Fact]
        public void ANewCheckoutPathIsStoredForThatAdministratorOnly()
        {
            var newPath = Path.Combine(checkoutPath, "new");
            var context = new InMemoryBureauDbContext();
            var vm = container.Resolve<IAlterCheckoutPathDialogVM>();
            vm.DbContext = context;
            // The new path goes in through the view model's bound value, and the OK command stores
            // it with the given context.
            vm.CurrentPathB.Value = newPath;

            vm.OkCommand.Execute(null);

            Assert.Equal(newPath, facade.GetCurrentCheckoutPath(AdminId, context));
            // Another administrator id falls back to GetDefaultPath, so the stored path belongs to
            // one administrator only.
            Assert.Equal(facade.GetDefaultPath(), facade.GetCurrentCheckoutPath(AdminId + 1, context));
        }

        private Document AddDocument(DocumentNode node, string fileName)
        {
            var document = TestSetup.Save(new Document { ClientFk = client.Id, DocumentNodeFk = node.Id, FileName = fileName, FileExtension = Path.GetExtension(fileName) });
            // The node's folder has to exist under the document manager root before
            // File.WriteAllText can create the file.
            Directory.CreateDirectory(Path.GetDirectoryName(ArchiveFile(document)));
            File.WriteAllText(ArchiveFile(document), fileName);
            return document;
        }

        private void CheckOutBoth()
        {
            facade.CheckoutFiles(new List<int> { a.Id, b.Id }, client, out var safeFails, out var unsafeFails, out var locked);
            // An empty union of the three failure lists means both documents were checked out.
            Assert.Empty(safeFails.Concat(unsafeFails).Concat(locked));
        }

        private IDocumentCheckinVM OpenCheckinDialog()
        {
            var vm = container.Resolve<IDocumentCheckinVM>();
            vm.Init(client, container.Resolve<IDocumentDataFacade>());
            return vm;
        }

        private static ICheckedOutDocumentVM Row(IDocumentCheckinVM vm, Document document)
        {
            // Single throws when a document has no row or more than one, so each lookup also
            // proves there is exactly one row per document.
            return vm.CheckedOutFilesB.Value.Single(x => x.FileId == document.Id);
        }

        private static string ArchiveFile(Document document)
        {
            // The archive copy lies under the document manager root, then the node's full path
            // including the client id, then the file name.
            return Path.Combine(SystemManager.RootFolderPathForDocumentManager, document.DocumentNode.Path, document.FileName);
        }

        private string LocalFile(Document document)
        {
            // The node path here drops the client id, and the client id is added as its own folder
            // under checkoutPath instead.
            return Path.Combine(checkoutPath, client.Id.ToString(), document.DocumentNode.RelativePathWithoutClientId, document.FileName);
        }
    }
}
