/*
 * Builds the template tree from the flat list the link facade returns, and downloads single
 * templates. GetTree picks the items with an empty ParentFolder as roots. BuildSubTree then
 * attaches children recursively by matching each child's ParentFolder to its parent's Id, and one
 * comparer sorts every level by file name. SaveTemplate resolves a destination under the document
 * manager root and streams the file into the temp folder. IsInsideFolder makes sure neither path
 * escapes its folder.
 */
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyvevia.Bureau.Data.Entities.Impl;
using System.Data;
using System.IO;
using System.Collections;
using System.Windows;
using DevExpress.Xpf.Grid;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl
{
    public class ProfessionalDocumentTreeService : IProfessionalDocumentTreeService
    {
        private readonly ISetupConfigurator configurator;
        /// <summary>
        /// The configurator is used only here, to resolve the facade once at construction.
        /// </summary>
        private readonly IProfessionalLinkFacade _professionalLinkFacade;

        public ProfessionalDocumentTreeService(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
            _professionalLinkFacade = configurator.Resolve<IProfessionalLinkFacade>();
        }

        /// <summary>
        /// Returns an empty list, not null, when the service gives nothing. For example, with A
        /// (root), B (parent A) and C (parent missing from the list), the result is A with child B,
        /// and C does not appear.
        /// </summary>
        public async Task<List<ProfessionalDocumentTreeItem>> GetTree()
        {
            var treeNodes = await _professionalLinkFacade.GetAllProfLinks();

            if (treeNodes == null || !treeNodes.Any())
            {
                return new List<ProfessionalDocumentTreeItem>();
            }

            var roots = treeNodes
                .Where(n => n.ParentFolder == Guid.Empty) // Finding up root nodes
                .Select(n => new ProfessionalDocumentTreeItem
                {
                    Parent = null,
                    Current = n
                })
                .OrderBy(n => n, _comparer)
                .ToList();

            foreach (var root in roots)
            {
                BuildSubTree(root, treeNodes);
            }
            return roots;
        }

        /// <summary>
        /// Scans the whole list for each node, so the cost grows with the number of nodes times the
        /// list length. A node without children keeps whatever Children value it had, since nothing
        /// is assigned to it.
        /// </summary>
        private void BuildSubTree(ProfessionalDocumentTreeItem node, List<ProfessionalTemplateTreeItem> treeNodes)
        {
            var nodes = treeNodes
              .Where(n => n.ParentFolder == node.Current.Id);

            if (!nodes.Any()) return;

            node.Children = nodes.Select(n => new ProfessionalDocumentTreeItem()
            {
                Parent = node,
                Current = n
            }).OrderBy(n => n, _comparer).ToList();

            foreach (var nextNode in node.Children)
            {
                BuildSubTree(nextNode, treeNodes);
            }
        }

        private readonly ProfessionalDocumentTreeFolderCompare _comparer = new ProfessionalDocumentTreeFolderCompare();

        private class ProfessionalDocumentTreeFolderCompare : IComparer<ProfessionalDocumentTreeItem>
        {
            private const int X_LESS_THAN_Y = -1;
            private const int X_EQUAL_TO_Y = 0;
            private const int X_GREATER_THAN_Y = 1;

            /// <summary>
            /// Null sorts before anything else, and two items sharing the same Current instance are
            /// equal. Otherwise the order is by FileName in the current culture, ignoring case, so
            /// "budget" sorts before "Report".
            /// </summary>
            public int Compare(ProfessionalDocumentTreeItem x, ProfessionalDocumentTreeItem y)
            {
                if (x == null)
                {
                    return X_LESS_THAN_Y;
                }
                if (y == null)
                {
                    return X_GREATER_THAN_Y;
                }
                if (ReferenceEquals(x.Current, y.Current))
                {
                    return X_EQUAL_TO_Y;
                }

                var c = StringComparer.CurrentCultureIgnoreCase.Compare(x.Current.FileName, y.Current.FileName);
                return c;
            }
        }

        /// <summary>
        /// Downloads the template into the system temp folder and returns (temp path, destination
        /// path), or null when the download fails; nothing is written to the destination here.
        /// </summary>
        public async Task<Tuple<string, string>> SaveTemplate(ProfessionalTemplateTreeItem template, DocumentNode documentNode)
        {
            // Every invalid input throws ArgumentException with the message "node", whichever
            // argument was at fault.
            if (template == null || documentNode == null || template.Folder || string.IsNullOrEmpty(template.Extension))
            {
                throw new ArgumentException("node");
            }

            var folderPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(Cyvevia.Bureau.Data.Services.SystemManager.RootFolderPathForDocumentManager, documentNode.Path));
            var fileName = template.FileName + template.Extension;

            // The destination folder is created before the download starts, so it exists even when
            // the download later returns null.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            var destinationPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(folderPath, fileName));
            // Rejects file names that resolve outside the folder, such as a FileName starting with
            // "..\".
            if (!IsInsideFolder(folderPath, destinationPath))
            {
                throw new ArgumentException("node");
            }

            // A null stream covers both a failed HTTP status and any exception inside the facade.
            var stream = await _professionalLinkFacade.GetFileStream(template.FilePath);
            if (stream == null)
            {
                return null;
            }

            var tempFolder = System.IO.Path.GetTempPath();
            var tempFileName = System.IO.Path.Combine(tempFolder, Guid.NewGuid().ToString().ToLower() + template.Extension);
            if (!IsInsideFolder(tempFolder, tempFileName))
            {
                stream?.Dispose();
                throw new ArgumentException("node");
            }

            // Both streams are disposed when the copy ends, including when it throws.
            using (stream)
            using (var fileStream = File.Create(tempFileName))
            {
                await stream.CopyToAsync(fileStream);
            }

            // Item1 is the temp file and Item2 is the intended destination; moving or copying the
            // file is left to the caller.
            return new Tuple<string, string>(tempFileName, destinationPath);
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // The separator is appended so that "C:\Docs" does not count as containing
            // "C:\Docs2\a.txt". The prefix test ignores case and uses ordinal comparison.
            var baseFolder = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.GetFullPath(path).StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
        }
    }
}
