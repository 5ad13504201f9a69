namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// An agreement with a client whose signed copy is a document.
    /// </summary>
    public class ClientAgreement
    {
        public int Id { get; set; }
        public int DocumentFk { get; set; }
    }
}
