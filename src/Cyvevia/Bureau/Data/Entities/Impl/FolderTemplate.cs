using System.Collections.Generic;

namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A folder structure that can be applied to clients.
    /// </summary>
    public class FolderTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ICollection<FolderTemplateFolder> Folders { get; set; } = new HashSet<FolderTemplateFolder>();
    }
}
