/*
 * Builds a template folder with Word, Excel and text files in nested folders and lists only the
 * .docx paths through the file system service. It then checks the tree that
 * OfficeDocumentTreeItem.FromPaths makes from those paths: folders and extension-less file names
 * as children, plus a search by words. It also builds the tree from the same folder with a
 * trailing separator and expects the same root name and child paths.
 */
using System.IO;
using System.Linq;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Unity;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.Model
{
    /// <summary>
    /// The template tree's own items can't load on Mono (their interface names WPF's Visibility), so
    /// the tree is tested through the nodes it is built from, listed the way the new-document dialog
    /// lists the Word templates.
    /// </summary>
    public class OfficeDocumentTreeItemTests
    {
        [Fact]
        public void ListsTheTemplatesOfTheChosenTypeAndFindsThemBySearchWords()
        {
            var container = TestSetup.Start();
            var folder = Directory.CreateDirectory(Path.Combine(SystemManager.RootFolderPathForDocumentManager, "DocumentTemplates")).FullName;
            Directory.CreateDirectory(Path.Combine(folder, "Letters", "Tax"));
            // Only the three .docx files should reach the tree, and the .xlsx and .txt files test
            // that filter.
            foreach (var file in new[] { "Offer.docx", "Budget.xlsx", "Notes.txt", @"Letters/Tax/Tax form 2024.docx", @"Letters/Tax/Tax form 2023.docx", @"Letters/Tax/Tax 2024.xlsx" })
            {
                File.WriteAllText(Path.Combine(folder, file), "");
            }

            // The paths are sorted, and the tree is expected to keep that order: Letters before
            // Offer, and 2023 before 2024.
            var paths = container.Resolve<IFileSystem>().GetFilePaths(folder, "*.docx", SearchOption.AllDirectories).OrderBy(x => x);
            var tree = OfficeDocumentTreeItem.FromPaths(paths, folder);

            Assert.Equal(new[] { "Letters", "Offer" }, tree.Children.Select(x => x.FileName));
            // Letters has a single child, Tax, whose children are just the two Word templates,
            // because Tax 2024.xlsx was filtered out.
            Assert.Equal(new[] { "Tax form 2023", "Tax form 2024" }, tree.Children[0].Children.Single().Children.Select(x => x.FileName));
            // Search ignores case and word order. 2024 FORM finds Tax form 2024 but not Tax form
            // 2023, so every word has to match.
            Assert.Equal(new[] { "Tax form 2024" }, tree.FindTemplates("2024 FORM").Select(x => x.FileName));
            // A trailing separator on the root folder must change neither the root name nor the
            // children's full paths.
            var treeOfFolderWithSeparator = OfficeDocumentTreeItem.FromPaths(paths, folder + Path.DirectorySeparatorChar);
            Assert.Equal(tree.FileName, treeOfFolderWithSeparator.FileName);
            Assert.Equal(tree.Children.Select(x => x.FullPath), treeOfFolderWithSeparator.Children.Select(x => x.FullPath));
        }
    }
}
