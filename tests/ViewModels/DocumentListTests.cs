using System.IO;
using System.Linq;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services;
using Cyvevia.Bureau.Base.Modules.DocumentModule.ViewModels;
using Cyvevia.Bureau.Data.Contexts.InMemory;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.ClientModule.Source.Model.Modules.Tabs.DocumentsTab.Model.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;
using Unity;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.ViewModels
{
    /// <summary>
    /// Jobs of the document list (DocumentManagerVM, which Mono can't load) through the first class on
    /// each job's path: rename and validation through their dialogs' view models, paste through the
    /// helper (copied files) and the move task (cut documents), restore through the document facade.
    /// Client 12's folder "Archive"; the node path uses this system's separator, as the stored paths do
    /// on Windows.
    /// </summary>
    public class DocumentListTests
    {
        private readonly IUnityContainer container;
        private readonly DocumentNode archive;
        private readonly string archiveFolder;

        public DocumentListTests()
        {
            container = TestSetup.Start();
            TestSetup.LogIn(container, 3);
            archive = TestSetup.Save(new DocumentNode { ClientFk = 12, Path = Path.Combine("12", "Archive"), NodeName = "Archive" });
            archiveFolder = Directory.CreateDirectory(Path.Combine(SystemManager.RootFolderPathForDocumentManager, "12", "Archive")).FullName;
        }

        [Fact]
        public void RenameRenamesFileAndRecord()
        {
            var document = AddDocument("a.txt");
            var vm = RenameDialog(document, "b.txt");

            vm.OkCommand.Execute(null);

            Assert.True(vm.OkClicked);
            Assert.False(File.Exists(Path.Combine(archiveFolder, "a.txt")));
            Assert.Equal("a.txt", File.ReadAllText(Path.Combine(archiveFolder, "b.txt")));
            Assert.Equal("b.txt", new InMemoryBureauDbContext().Documents.Single(x => x.Id == document.Id).FileName);
        }

        [Fact]
        public void RenameRefusesANameThatExists()
        {
            var document = AddDocument("a.txt");
            AddDocument("b.txt");
            var vm = RenameDialog(document, "b.txt");

            vm.OkCommand.Execute(null);

            Assert.False(vm.OkClicked);
            Assert.Equal(ResourcesDocumentManagerModule.File_Already_Exists_In_Database_With_Same_Name, vm.ErrorMessageB.Value);
            Assert.Equal("a.txt", File.ReadAllText(Path.Combine(archiveFolder, "a.txt")));
            Assert.Equal("a.txt", document.FileName);
        }

        /// <summary>
        /// Paste copies the clipboard's files (the copied documents' paths) into the current folder;
        /// with documents cut it moves them instead, under a free name where the folder has theirs.
        /// </summary>
        [Fact]
        public void CopyThenCutAndPasteIntoAnotherFolder()
        {
            var document = AddDocument("x.txt");
            var year = TestSetup.Save(new DocumentNode { ClientFk = 12, ParentNodeFk = archive.Id, Path = Path.Combine(archive.Path, "2024"), NodeName = "2024" });
            var yearFolder = Directory.CreateDirectory(Path.Combine(archiveFolder, "2024")).FullName;
            var clipboard = new[] { container.Resolve<IDocumentFacade>().GetDocumentPath(document) };

            container.Resolve<IDocumentManagerHelper>().ProcessAllFilesCopyData(clipboard, yearFolder, 12, year, 3);
            container.Resolve<IMoveDocumentTask>().Do(document, year, yearFolder, 12, 3);

            var db = new InMemoryBureauDbContext();
            Assert.Empty(db.Documents.Where(x => x.DocumentNodeFk == archive.Id));
            Assert.Equal(new[] { "x.txt", "x1.txt" }, db.Documents.Where(x => x.DocumentNodeFk == year.Id).Select(x => x.FileName).OrderBy(x => x));
            Assert.Equal("x1.txt", db.Documents.Single(x => x.Id == document.Id).FileName);
            Assert.Equal(new[] { "x.txt", "x1.txt" }, Directory.GetFiles(yearFolder).Select(Path.GetFileName).OrderBy(x => x));
            Assert.Empty(Directory.GetFiles(archiveFolder));
        }

        /// <summary>
        /// Restore offers a Torrorix file whose backup exists and copies that backup over the file.
        /// </summary>
        [Fact]
        public void RestorePutsTheBackupBack()
        {
            var document = AddDocument("plan.njd");
            var facade = container.Resolve<IDocumentFacade>();
            var path = facade.GetDocumentPath(document);
            container.Resolve<IBackUpNjFileTask>().Do(path);
            File.WriteAllText(path, "changed");

            Assert.True(container.Resolve<INjFileService>().IsNjFile(Path.GetExtension(path)));
            File.Copy(facade.GetBackUpFilePath(document), path, true);

            Assert.Equal("plan.njd", File.ReadAllText(path));
        }

        [Fact]
        public void ValidationFindsTheDocumentsWhoseFileIsGoneAndDeletesOne()
        {
            AddDocument("kept.txt");
            var gone = AddDocument("gone.txt");
            File.Delete(Path.Combine(archiveFolder, "gone.txt"));
            var other = TestSetup.Save(new DocumentNode { ClientFk = 13, Path = Path.Combine("13", "Archive"), NodeName = "Archive" });
            TestSetup.Save(new Document { ClientFk = 13, DocumentNodeFk = other.Id, FileName = "elsewhere.txt" });
            var vm = container.Resolve<IDocValidatorVM>();

            var invalid = vm.GetInvalidDocumentsListAsync(12, Path.Combine(SystemManager.RootFolderPathForDocumentManager, "12")).Result;

            Assert.Equal(new[] { gone.Id }, invalid.Select(x => x.Id));
            var row = new DocumentModel { DocumentObject = invalid[0] };
            vm.DocumentsListB.Value.Add(row);
            Assert.False(((DocValidatorVM)vm).ChangeParentDocumentNodeCommand.CanExecute(null));
            vm.SelectedDocumentItemB.Value = row;
            ((DocValidatorVM)vm).DeleteFileCommand.Execute(null);
            Assert.Empty(vm.DocumentsListB.Value);
            Assert.Equal(new[] { "kept.txt" }, new InMemoryBureauDbContext().Documents.Where(x => x.ClientFk == 12).Select(x => x.FileName));
        }

        /// <summary>
        /// The dialog as RenameDocumentNameTask sets it up for administrator 3.
        /// </summary>
        private IRenameDocumentDialogVM RenameDialog(Document document, string newName)
        {
            var vm = container.Resolve<IRenameDocumentDialogVM>();
            vm.AdminId = 3;
            vm.OldNameB.Value = document.FileName;
            vm.NewNameB.Value = newName;
            vm.DocumentB.Value = document;
            return vm;
        }

        /// <summary>
        /// Writes the file (its own name as content) and records it in the archive node.
        /// </summary>
        private Document AddDocument(string fileName)
        {
            File.WriteAllText(Path.Combine(archiveFolder, fileName), fileName);
            return TestSetup.Save(new Document { ClientFk = 12, DocumentNodeFk = archive.Id, FileName = fileName });
        }
    }
}
