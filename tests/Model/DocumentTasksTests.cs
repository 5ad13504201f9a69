/*
 * Runs the document tasks against real files under the document manager root and against the
 * in-memory data. The constructor swaps the dialog factory's maker for one that records messages
 * into shown. It also saves client 12's Archive node and creates its folder. Each test can then
 * assert the files on disk, the Document records seen through a fresh context, and the messages
 * shown. The helpers write each file with its own name as content, so copies can be checked by
 * reading them back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvevia.Base.Services.DialogService.DialogProvider.Factory;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services;
using Cyvevia.Bureau.Base.Modules.DocumentModule.ViewModels;
using Cyvevia.Bureau.Data.Contexts.InMemory;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Unity;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.Model
{
    /// <summary>
    /// Adding, deleting, copying, moving and backing up documents of client 12's folder "Archive".
    /// </summary>
    public class DocumentTasksTests
    {
        private readonly IUnityContainer container;
        private readonly DocumentNode archive;
        private readonly string archiveFolder;
        private readonly List<string> shown = new List<string>();

        public DocumentTasksTests()
        {
            container = TestSetup.Start();
            // Dialogs go through the recording maker, and tests read shown to check which messages
            // appeared.
            DialogFactory.Maker = new RecordingDialogMaker(shown);
            archive = TestSetup.Save(new DocumentNode { ClientFk = 12, Path = @"12\Archive", NodeName = "Archive" });
            // FullName yields the absolute folder path that is handed to the tasks as their
            // target.
            archiveFolder = Directory.CreateDirectory(Path.Combine(SystemManager.RootFolderPathForDocumentManager, "12", "Archive")).FullName;
        }

        [Fact]
        public void AddingTwoFilesCopiesBothIntoTheFolderAndRecordsThem()
        {
            var incoming = Directory.CreateDirectory(Path.Combine(SystemManager.RootFolderPathForDocumentManager, "incoming")).FullName;
            var files = new[] { "a.txt", "b.pdf" }.Select(x => WriteFile(Path.Combine(incoming, x))).ToList();

            // The returned node is the one the files were recorded under, here the Archive node
            // itself.
            var node = container.Resolve<IDocumentManagerHelper>().ProcessAllFilesCopyData(files, archiveFolder, 12, archive, 3);

            Assert.Same(archive, node);
            Assert.Equal(new[] { "a.txt", "b.pdf" }, Records(archive).Select(x => x.FileName).OrderBy(x => x));
            Assert.All(files, x => Assert.True(File.Exists(Path.Combine(archiveFolder, Path.GetFileName(x)))));
        }

        [Fact]
        public void AddingAFolderMakesItANodeWithItsFiles()
        {
            var incoming = Directory.CreateDirectory(Path.Combine(SystemManager.RootFolderPathForDocumentManager, "incoming", "2024")).FullName;
            WriteFile(Path.Combine(incoming, "a.txt"));
            var helper = container.Resolve<IDocumentManagerHelper>();

            // A folder in the list becomes a child node named after it. Its files are recorded in
            // that node and copied into a matching subfolder.
            helper.ProcessAllFilesCopyData(new[] { incoming }, archiveFolder, 12, archive, 3);

            var year = new InMemoryBureauDbContext().DocumentNodes.Single(x => x.ParentNodeFk == archive.Id);
            Assert.True(helper.FoldersHasChanges);
            Assert.Equal(@"12\Archive\2024", year.Path);
            Assert.Equal("a.txt", Records(year).Single().FileName);
            Assert.True(File.Exists(Path.Combine(archiveFolder, "2024", "a.txt")));
        }

        [Fact]
        public void DeleteRemovesTheRecordAndTheReadOnlyFile()
        {
            var document = AddDocument("a.txt");
            var path = Path.Combine(archiveFolder, "a.txt");
            // The file is marked read-only, so the test shows the delete task still removes such a
            // file.
            File.SetAttributes(path, FileAttributes.ReadOnly);

            Assert.True(container.Resolve<IDeleteFileTask>().Do(path, document, archive));

            Assert.False(File.Exists(path));
            Assert.Empty(Records(archive));
        }

        [Fact]
        public void DeleteKeepsAFileInUseAndItsRecordAndWarns()
        {
            var document = AddDocument("a.txt");
            var path = Path.Combine(archiveFolder, "a.txt");

            // FileShare.None keeps the file locked while the task runs, so the delete fails and
            // returns false.
            using (File.Open(path, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.False(container.Resolve<IDeleteFileTask>().Do(path, document, archive));
            }

            Assert.True(File.Exists(path));
            Assert.Single(Records(archive));
            Assert.Equal(new[] { ResourcesDocumentManagerModule.File_Already_Inuse_By_Another_Application }, shown);
        }

        [Fact]
        public void CopyingTwiceGivesTwoFreeNamesEachWithItsRecord()
        {
            var document = AddDocument("report.txt");
            var task = container.Resolve<ICopyDocumentTask>();

            // A copy is named with the base name plus the Copy resource text, and a number is
            // added once that name is taken. report.txt gives report + Copy + .txt, then report +
            // Copy + 1.txt.
            var first = task.Do(document, 3, 12);
            var second = task.Do(document, 3, 12);

            var copy = "report" + ResourcesDocumentManagerModule.Copy;
            Assert.Equal(new[] { copy + ".txt", copy + "1.txt" }, new[] { first.FileName, second.FileName });
            Assert.Equal(new[] { "report.txt", copy + ".txt", copy + "1.txt" }, Records(archive).Select(x => x.FileName).OrderBy(x => x));
            // The second copy holds the original's text, so it is taken from the original file and
            // not from the first copy.
            Assert.Equal("report.txt", File.ReadAllText(Path.Combine(archiveFolder, copy + "1.txt")));
        }

        [Fact]
        public void ACopiedTorrorixFileIsNoLongerMarkedCheckedOut()
        {
            SystemManager.BureauMetaDataKeyName = "Client";
            var metaData = container.Resolve<IGetNjFileMetaData>();
            // The record is saved without writing text. An empty file is written below so metadata
            // can be attached to it.
            var document = AddDocument("plan.njd", write: false);
            var path = Path.Combine(archiveFolder, "plan.njd");
            File.WriteAllBytes(path, new byte[0]);
            // The original is marked CheckedOut. Copying has to strip that mark from the copy and
            // keep it on the original.
            metaData.AddMetaData(path, "CheckedOut", "3", out _);

            var copy = container.Resolve<ICopyDocumentTask>().Do(document, 3, 12);

            var copied = metaData.GetMetaData(Path.Combine(archiveFolder, copy.FileName), out var error);
            Assert.Null(error);
            // Copying this file must show no message.
            Assert.Empty(shown);
            Assert.False(copied.ContainsKey("CheckedOut"));
            Assert.Equal("3", metaData.GetMetaData(path, out _)["CheckedOut"]);
        }

        [Fact]
        public void MovePutsFileAndRecordInTheTargetFolder()
        {
            var document = AddDocument("a.txt");
            var year = TestSetup.Save(new DocumentNode { ClientFk = 12, ParentNodeFk = archive.Id, Path = @"12\Archive\2024", NodeName = "2024" });
            var yearFolder = Directory.CreateDirectory(Path.Combine(archiveFolder, "2024")).FullName;

            // The move keeps the same Document record and only changes its node, which the
            // matching Id confirms.
            container.Resolve<IMoveDocumentTask>().Do(document, year, yearFolder, 12, 3);

            Assert.False(File.Exists(Path.Combine(archiveFolder, "a.txt")));
            Assert.True(File.Exists(Path.Combine(yearFolder, "a.txt")));
            Assert.Empty(Records(archive));
            Assert.Equal(document.Id, Records(year).Single().Id);
        }

        [Fact]
        public void BackupIsWrittenBesideTheTorrorixFile()
        {
            var path = WriteFile(Path.Combine(archiveFolder, "Skatt 2023.njd"));

            // The backup keeps the file's base name, swaps the extension for .~nj and holds the
            // same content.
            container.Resolve<IBackUpNjFileTask>().Do(path);

            Assert.Equal("Skatt 2023.njd", File.ReadAllText(Path.Combine(archiveFolder, "Skatt 2023.~nj")));
        }

        /// <summary>
        /// The template chooser of a new Excel workbook lists the folder's Excel files; a folder it could not make
        /// lists nothing after the message.
        /// </summary>
        [Fact]
        public void TheExcelTemplateChooserListsTheFoldersWorkbooks()
        {
            WriteFile(Path.Combine(archiveFolder, "Budget.xlsx"));
            WriteFile(Path.Combine(archiveFolder, "notes.txt"));
            var chooser = container.Resolve<IExcelTemplateChooserVM>();

            // Setting the path refreshes the list at once. Only the .xlsx file qualifies, so
            // notes.txt is left out.
            chooser.ExcelTemplatePathB.Value = archiveFolder;
            Assert.Equal(new[] { "Budget.xlsx" }, chooser.AvailableExcelTemplatesB.Value);

            // The path runs through notes.txt, an existing file, so no folder can exist or be made
            // there.
            chooser.ExcelTemplatePathB.Value = Path.Combine(archiveFolder, "notes.txt", "Templates");
            Assert.Empty(chooser.AvailableExcelTemplatesB.Value);
            Assert.Single(shown);
        }

        /// <summary>
        /// Records the document in the archive node and, unless told not to, writes its file.
        /// </summary>
        private Document AddDocument(string fileName, bool write = true)
        {
            if (write)
            {
                WriteFile(Path.Combine(archiveFolder, fileName));
            }

            return TestSetup.Save(new Document { ClientFk = 12, DocumentNodeFk = archive.Id, FileName = fileName, Description = "d" });
        }

        /// <summary>
        /// Writes the file with its own name as content.
        /// </summary>
        private static string WriteFile(string path)
        {
            File.WriteAllText(path, Path.GetFileName(path));
            return path;
        }

        private static List<Document> Records(DocumentNode node)
        {
            // A fresh context is used, so the check reads the stored records and not a list held
            // by a task.
            return new InMemoryBureauDbContext().Documents.Where(x => x.DocumentNodeFk == node.Id).ToList();
        }
    }
}
