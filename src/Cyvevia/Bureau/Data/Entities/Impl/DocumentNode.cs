using System.Collections.Generic;

namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A folder of a client's archive. Path is relative to the document root and starts with the
    /// client's id, e.g. "12\Archive\2024"; the folder on disk is root\Path.
    /// </summary>
    public class DocumentNode
    {
        public int Id { get; set; }
        public int ClientFk { get; set; }
        public int? ParentNodeFk { get; set; }
        public string Path { get; set; }
        public string NodeName { get; set; }
        public bool IsSystemDefined { get; set; }
        public bool IsFolderTemplate { get; set; }
        public int? FiscalYearFk { get; set; }
        public FiscalYear FiscalYear { get; set; }
        public ICollection<Document> Documents { get; set; } = new HashSet<Document>();

        /// <summary>
        /// Path without its first segment, the client's id: "Archive\2024".
        /// </summary>
        public string RelativePathWithoutClientId
        {
            get { return Path?.Substring(Path.IndexOf('\\') + 1); }
        }
    }
}
