/*
 * Exercises folder jobs on a client's document tree: adding, renaming and moving folders, checking
 * for documents below a folder, and applying a folder template. The constructor saves a client
 * with the chain Archive, 2024, Invoices, each as a stored node and a real directory under a new
 * document root. It also installs the recording dialog maker, so message boxes are answered and
 * collected in shown. Each test runs a dialog view model or a task, then reads nodes back from a
 * new context and directories from disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvevia.Base.Services.DialogService.DialogProvider.Factory;
using Cyvevia.Bureau.Data.Contexts.InMemory;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;
using Unity;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.ViewModels
{
    /// <summary>
    /// The folder jobs of the tree, each through the first class on its path that Mono can load
    /// (the tree view model and its items use WPF types): client's folders "Archive" and
    /// "Archive\2024\Invoices".
    /// </summary>
    public class FolderTreeJobsTests
    {
        private readonly IUnityContainer container;
        private readonly Person client;
        private readonly DocumentNode archive;
        private readonly DocumentNode year;
        private readonly DocumentNode invoices;
        /// <summary>
        /// Message box texts collected by the recording maker, so a test can assert exactly which
        /// messages appeared.
        /// </summary>
        private readonly List<string> shown = new List<string>();

        public FolderTreeJobsTests()
        {
            container = TestSetup.Start();
            // The maker is static and is set again here for every test, since each test runs on a
            // new instance of the class.
            DialogFactory.Maker = new RecordingDialogMaker(shown);
            client = TestSetup.Save(new Person { CompanyName = "Client" });
            // Order matters: each folder's path is built from its parent's, so the parent is saved
            // first.
            archive = AddFolder(null, "Archive");
            year = AddFolder(archive, "2024");
            invoices = AddFolder(year, "Invoices");
        }

        [Fact]
        public void AddingAFolderMakesItsDirectoryAndNodeUnderTheSelectedFolder()
        {
            var dialog = container.Resolve<INewFolderDialogVM>();
            dialog.UniqueClientIdentifier = client.Id.ToString();
            dialog.SelectedDocumentNodeB.Value = year;
            dialog.SelectedDocumentPathB.Value = FullPath(year);
            // The spaces around the name are trimmed; the directory made is "Salaries".
            dialog.FolderNameToCreateB.Value = " Salaries ";

            dialog.OkCommand.Execute(null);

            Assert.True(dialog.OkClicked);
            Assert.True(Directory.Exists(Path.Combine(FullPath(year), "Salaries")));
            // NewDocumentNodeB holds the created node; reading it back from the store checks what
            // was actually saved.
            var node = Node(dialog.NewDocumentNodeB.Value.Id);
            Assert.Equal(year.Id, node.ParentNodeFk);
            // The node path is the parent's path, a backslash and the name; for a client with id 5
            // that is 5\Archive\2024\Salaries.
            Assert.Equal(year.Path + @"\Salaries", node.Path);
        }

        [Fact]
        public void RenamingAFolderRenamesItsDirectoryAndThePathsBelowIt()
        {
            var oldFolder = FullPath(year);

            var dialog = Rename(year, "2025");

            Assert.True(dialog.OkClicked);
            Assert.False(Directory.Exists(oldFolder));
            // Invoices moves along with its parent's directory.
            Assert.True(Directory.Exists(Path.Combine(SystemManager.RootFolderPathForDocumentManager, archive.Path, "2025", "Invoices")));
            Assert.Equal("2025", Node(year.Id).NodeName);
            // The stored paths of child nodes are rewritten too, not only the renamed node's name.
            Assert.Equal(archive.Path + @"\2025\Invoices", Node(invoices.Id).Path);
        }

        [Fact]
        public void RenamingToASiblingsNameIsRefusedWithTheValidatorsMessage()
        {
            // A sibling of 2024 under Archive, so the new name collides.
            AddFolder(archive, "2023");

            var dialog = Rename(year, "2023");

            // On refusal neither the directory nor the stored name changes, and the reason is put
            // in the dialog's error message.
            Assert.False(dialog.OkClicked);
            Assert.Equal(ResourcesDocumentManagerModule.Folder_Already_Exits_In_Database_With_Same_Name, dialog.ErrorMessageB.Value);
            Assert.True(Directory.Exists(FullPath(year)));
            Assert.Equal("2024", Node(year.Id).NodeName);
        }

        [Fact]
        public void MovingAFolderMovesItsDirectoryAndNodeUnderTheNewParent()
        {
            var target = AddFolder(archive, "Old years");
            var oldFolder = FullPath(year);

            // Arguments are the node to move, its new parent, its current directory and the new
            // parent's directory; true means the move happened.
            Assert.True(container.Resolve<IMoveDocumentNodeTask>().MoveFolder(year, target, oldFolder, FullPath(target)));

            Assert.True(Directory.Exists(Path.Combine(FullPath(target), "2024", "Invoices")));
            Assert.False(Directory.Exists(oldFolder));
            // Only the moved node's parent changes; its children keep their parent and get new
            // paths.
            Assert.Equal(target.Id, Node(year.Id).ParentNodeFk);
            // The task joins the new path with Path.Combine, whose separator is '/' on Mono.
            Assert.Equal(target.Path + @"\2024\Invoices", Node(invoices.Id).Path.Replace('/', '\\'));
        }

        [Fact]
        public void MovingOntoATargetHoldingTheSameNameIsRefusedAndChangesNothing()
        {
            var target = AddFolder(archive, "Old years");
            AddFolder(target, "2024");

            // target already has a child named 2024, so the move is refused and returns false.
            Assert.False(container.Resolve<IMoveDocumentNodeTask>().MoveFolder(year, target, FullPath(year), FullPath(target)));

            Assert.True(Directory.Exists(Path.Combine(FullPath(year), "Invoices")));
            Assert.Equal(archive.Id, Node(year.Id).ParentNodeFk);
            // Exactly one message box appears, with that resource text.
            Assert.Equal(new[] { ResourcesDocumentManagerModule.Trying_To_Move_Directory_Another_Volume }, shown);
        }

        /// <summary>
        /// The tree's delete refuses when the folder facade finds a document in the folder or below.
        /// </summary>
        [Fact]
        public void AFolderWithADocumentBelowItCountsAsHoldingDocuments()
        {
            // The document sits in Invoices, two levels below 2024, so the check has to look
            // through the folder's descendants.
            TestSetup.Save(new Document { ClientFk = client.Id, DocumentNodeFk = invoices.Id, FileName = "a.pdf" });
            var facade = container.Resolve<IDocumentFolderFacade>();

            Assert.True(facade.CheckIfDocumentNodeHasDocuments(year.Id));
            // A new folder with nothing in it counts as holding no documents.
            Assert.False(facade.CheckIfDocumentNodeHasDocuments(AddFolder(archive, "Empty").Id));
        }

        [Fact]
        public void ApplyingAFolderTemplateCreatesItsFoldersForTheClient()
        {
            // A template whose Sent folder nests under Mail, to check that nesting is kept.
            var template = TestSetup.Save(new FolderTemplate { Name = "Standard" });
            var mail = TestSetup.Save(new FolderTemplateFolder { FolderTemplateFk = template.Id, Name = "Mail" });
            TestSetup.Save(new FolderTemplateFolder { FolderTemplateFk = template.Id, ParentFolderFk = mail.Id, Name = "Sent" });
            // Cast to the concrete type, which exposes SaveCommand and SaveClicked.
            var dialog = (ManageFolderTemplateOnClientVM) container.Resolve<IManageFolderTemplateOnClientVM>();
            dialog.ClientId = client.Id;
            dialog.FolderTemplateFk = template.Id;

            dialog.SaveCommand.Execute(null);

            Assert.True(dialog.SaveClicked);
            // Saving also records the template on the client.
            Assert.Equal(template.Id, new InMemoryBureauDbContext().People.Single(x => x.Id == client.Id).FolderTemplateFk);
            var sent = new InMemoryBureauDbContext().DocumentNodes.Single(x => x.NodeName == "Sent");
            Assert.True(sent.IsFolderTemplate);
            // Template folders go under the client's Archive node, with paths built as for other
            // folders, and are flagged as template folders.
            Assert.Equal(archive.Path + @"\Mail\Sent", sent.Path);
            Assert.True(Directory.Exists(Path.Combine(FullPath(archive), "Mail", "Sent")));
        }

        /// <summary>
        /// Fills the rename dialog for the node and presses OK at once; the caller checks the
        /// outcome.
        /// </summary>
        private IRenameFolderDialogVM Rename(DocumentNode node, string newName)
        {
            var dialog = container.Resolve<IRenameFolderDialogVM>();
            dialog.OldNameB.Value = node.NodeName;
            dialog.DocumentNodeB.Value = node;
            dialog.NewNameB.Value = newName;
            dialog.OkCommand.Execute(null);
            return dialog;
        }

        /// <summary>
        /// Records the client's folder below parent (the top folder without one) and makes its
        /// directory.
        /// </summary>
        private DocumentNode AddFolder(DocumentNode parent, string name)
        {
            // The top folder's path starts from the client id, and only that folder is marked as
            // system defined.
            var node = TestSetup.Save(new DocumentNode
            {
                ClientFk = client.Id,
                ParentNodeFk = parent?.Id,
                Path = (parent?.Path ?? client.Id.ToString()) + "\\" + name,
                NodeName = name,
                IsSystemDefined = parent == null
            });
            // The directory is created as well, so the jobs find both the node and its directory.
            Directory.CreateDirectory(FullPath(node));
            return node;
        }

        private static string FullPath(DocumentNode node)
        {
            return Path.Combine(SystemManager.RootFolderPathForDocumentManager, node.Path);
        }

        private static DocumentNode Node(int id)
        {
            // A new context reads what was saved, apart from the entity objects the test holds.
            return new InMemoryBureauDbContext().DocumentNodes.Single(x => x.Id == id);
        }
    }
}
