using System.Collections.Generic;
using System.IO;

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
    }
}
