namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A folder of a folder template, below the client's top folder or, for a year folder, below
    /// each of the client's fiscal-year folders.
    /// </summary>
    public class FolderTemplateFolder
    {
        public int Id { get; set; }
        public int FolderTemplateFk { get; set; }
        public int? ParentFolderFk { get; set; }
        public string Name { get; set; }
        public bool IsYearFolder { get; set; }
    }
}
