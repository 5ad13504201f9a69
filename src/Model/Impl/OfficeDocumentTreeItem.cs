using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Impl
{
    /// <summary>
    /// One node of the office template tree: a template file, or a folder on the way to one.
    /// </summary>
    public class OfficeDocumentTreeItem
    {
        public string FullPath { get; set; }

        public bool IsFolder { get; set; }

        /// <summary>
        /// Empty on a template file.
        /// </summary>
        public List<OfficeDocumentTreeItem> Children { get; } = new List<OfficeDocumentTreeItem>();

        /// <summary>
        /// A folder's name, or a template's name without its extension.
        /// </summary>
        public string FileName
        {
            get { return IsFolder ? Path.GetFileName(FullPath) : Path.GetFileNameWithoutExtension(FullPath); }
        }

        public string Extension
        {
            get { return Path.GetExtension(FullPath); }
        }

        /// <summary>
        /// The folder rootFolder with each template under its folders; only folders that lead to a
        /// template are in it.
        /// </summary>
        public static OfficeDocumentTreeItem FromPaths(IEnumerable<string> documentPaths, string rootFolder)
        {
            // The folder as GetDirectoryName gives it (no trailing separator but on a drive's root),
            // so a setting that ends with a separator gives the same tree.
            var root = new OfficeDocumentTreeItem { FullPath = Path.GetDirectoryName(Path.Combine(rootFolder, "_")), IsFolder = true };
            foreach (var path in documentPaths)
            {
                var folder = root;
                var relativeFolder = Path.GetDirectoryName(path).Substring(root.FullPath.Length);
                foreach (var name in relativeFolder.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var child = folder.Children.Find(x => x.IsFolder && x.FileName == name);
                    if (child == null)
                    {
                        child = new OfficeDocumentTreeItem { FullPath = Path.Combine(folder.FullPath, name), IsFolder = true };
                        folder.Children.Add(child);
                    }
                    folder = child;
                }
                folder.Children.Add(new OfficeDocumentTreeItem { FullPath = path });
            }
            return root;
        }

        /// <summary>
        /// The templates below this node whose name holds every word of searchString, in any order and
        /// case ("tax 2 form" finds "Form_Tax_2"), sorted by name.
        /// </summary>
        public IEnumerable<OfficeDocumentTreeItem> FindTemplates(string searchString)
        {
            var words = searchString.ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return GetTemplates().Where(x => words.All(word => x.FileName.ToLower().Contains(word))).OrderBy(x => x.FileName);
        }

        private IEnumerable<OfficeDocumentTreeItem> GetTemplates()
        {
            return IsFolder ? Children.SelectMany(x => x.GetTemplates()) : new[] { this };
        }
    }
}
