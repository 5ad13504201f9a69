namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// Links a document to a communication (a sent mail or letter).
    /// </summary>
    public class Documents_Communications
    {
        public int Id { get; set; }
        public int DocumentFk { get; set; }
    }
}
