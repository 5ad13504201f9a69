/*
 * Runs the professional template tree, its template download and the tree view model's search
 * against a local template server. The server serves a temporary folder that the constructor fills
 * with three files in two folders plus an empty subfolder. Each test gets a new container with
 * user 1 logged in, and a server on a newly chosen loopback port. That server's address is written
 * into the module's settings before any test resolves a service. Dispose stops the server, and one
 * test stops it early to see how the facade and the tree react when nothing answers.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Cyvevia.Base.Services.DialogService.DialogProvider.Factory;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using ProfessionalLinkService;
using Unity;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.Model
{
    /// <summary>
    /// The professional templates against the template service's replacement, serving a folder this test makes.
    /// </summary>
    public class ProfessionalDocumentTemplateTests : IDisposable
    {
        private readonly IUnityContainer container;
        private readonly ProfessionalLinkServer server;
        /// <summary>
        /// A new, uniquely named directory under the temp path, created when the instance is built,
        /// so each test serves its own files; its name becomes the tree's root name.
        /// </summary>
        private readonly string templates = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public ProfessionalDocumentTemplateTests()
        {
            container = TestSetup.Start();
            TestSetup.LogIn(container, 1);

            // Sub is left empty, which is what lets the tree test see a folder without children.
            Directory.CreateDirectory(Path.Combine(templates, "Letters", "Sub"));
            File.WriteAllText(Path.Combine(templates, "Audit plan.docx"), "plan");
            File.WriteAllText(Path.Combine(templates, "Letters", "zeta letter.docx"), "zeta");
            File.WriteAllText(Path.Combine(templates, "Letters", "Alpha Letter.xlsx"), "alpha");

            // Binding to port 0 makes the system pick a free loopback port; the listener is
            // stopped again only to free that number for the server to start on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new ProfessionalLinkServer(templates);
            // Start returns the address the facade must use; it is stored before any test resolves
            // a service, so every call in the test goes to this test's server.
            SetServiceAddress(server.Start(port));
        }

        /// <summary>
        /// Sets the module's (internal) Settings value that ProfessionalLinkFacade reads its address from.
        /// </summary>
        private static void SetServiceAddress(string address)
        {
            // Settings is internal to the module, so reflection fetches its static Default
            // instance through the facade's assembly; the indexer then changes the value in memory
            // for the running process.
            var settings = (ApplicationSettingsBase)typeof(ProfessionalLinkFacade).Assembly
                .GetType("Cyvevia.Bureau.Modules.DocumentManagerModule.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["ProfessionalLinkServiceAddress"] = address;
        }

        public void Dispose()
        {
            server.Stop();
        }

        [Fact]
        public async Task GetTreeGivesTheTemplateFolderAsTheOneRootWithItsEntriesSortedByName()
        {
            var tree = await container.Resolve<IProfessionalDocumentTreeService>().GetTree();

            // The root is named after the served folder itself, and entry names come without their
            // extension, as "Audit plan" for Audit plan.docx.
            Assert.Equal(Path.GetFileName(templates), tree.Single().Current.FileName);
            // Files and folders are ordered together by name: the file "Audit plan" comes before
            // the folder "Letters".
            Assert.Equal(new[] { "Audit plan", "Letters" }, tree[0].Children.Select(x => x.Current.FileName));
            Assert.Equal(new[] { "Alpha Letter", "Sub", "zeta letter" }, tree[0].Children[1].Children.Select(x => x.Current.FileName));
            // Index 1 under Letters is the empty folder Sub, whose Children is null rather than an
            // empty list.
            Assert.Null(tree[0].Children[1].Children[1].Children);
        }

        [Fact]
        public async Task SaveTemplateDownloadsTheFileForTheClientsFolder()
        {
            var service = container.Resolve<IProfessionalDocumentTreeService>();
            // Root, then Letters, then its first entry: the Alpha Letter.xlsx template.
            var alpha = (await service.GetTree())[0].Children[1].Children[0].Current;

            // Item1 is the downloaded file and Item2 the path it is meant for: the node's path
            // under the document root, plus the template's name and extension.
            var paths = await service.SaveTemplate(alpha, new DocumentNode { ClientFk = 12, Path = @"12\Archive" });

            Assert.Equal("alpha", File.ReadAllText(paths.Item1));
            Assert.Equal(Path.Combine(SystemManager.RootFolderPathForDocumentManager, "12", "Archive", "Alpha Letter.xlsx"), paths.Item2);
            // With the source file gone from the served folder, the same call gives null instead
            // of throwing.
            File.Delete(Path.Combine(templates, "Letters", "Alpha Letter.xlsx"));
            Assert.Null(await service.SaveTemplate(alpha, new DocumentNode { ClientFk = 12, Path = @"12\Archive" }));
        }

        [Fact]
        public async Task SaveTemplateRefusesAFolderOrANameLeavingTheClientsFolder()
        {
            var service = container.Resolve<IProfessionalDocumentTreeService>();
            var tree = await service.GetTree();
            var node = new DocumentNode { ClientFk = 12, Path = @"12\Archive" };
            // A name whose ".." parts would climb from 12\Archive back up to the document root.
            var escaping = new ProfessionalTemplateTreeItem { FileName = Path.Combine("..", "..", "Audit plan"), Extension = ".docx", FilePath = "Audit plan.docx" };

            // Children[1] is the Letters folder, which is not a file to download.
            await Assert.ThrowsAsync<ArgumentException>(() => service.SaveTemplate(tree[0].Children[1].Current, node));
            await Assert.ThrowsAsync<ArgumentException>(() => service.SaveTemplate(escaping, node));
            // Two levels up from 12\Archive is the document root, so no file there shows the
            // escaping name wrote nothing.
            Assert.False(File.Exists(Path.Combine(SystemManager.RootFolderPathForDocumentManager, "Audit plan.docx")));
        }

        /// <summary>
        /// Each word is in some file's name, none holds both. Mono can't load the item view model (its
        /// IBoundProperty&lt;Visibility&gt; fields), so a match would end in the error message box instead.
        /// </summary>
        [Fact]
        public async Task SearchListsNoFileThatLacksOneOfTheWords()
        {
            var shown = new List<string>();
            // DialogFactory.Maker is static; every message box text from the refresh lands in
            // shown, so an empty list means no error box appeared.
            DialogFactory.Maker = new RecordingDialogMaker(shown);
            var treeVM = container.Resolve<IProfessionalDocumentTemplateTreeVM>();

            await treeVM.Refresh(null, "ZETA alpha");

            Assert.Empty(treeVM.FolderTreeViewItemsB.Value);
            Assert.Empty(shown);
        }

        [Fact]
        public async Task WithTheServiceDownTheFacadeGivesNullAndTheTreeStaysEmpty()
        {
            server.Stop();

            // The facade gives null rather than throwing when the server does not answer, and the
            // tree service turns that into an empty tree.
            Assert.Null(await container.Resolve<IProfessionalLinkFacade>().GetAllProfLinks());
            Assert.Empty(await container.Resolve<IProfessionalDocumentTreeService>().GetTree());
        }
    }
}
