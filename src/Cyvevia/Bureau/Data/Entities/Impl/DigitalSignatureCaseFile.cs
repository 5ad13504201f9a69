namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A case of documents sent out for digital signing.
    /// </summary>
    public class DigitalSignatureCaseFile
    {
        public int Id { get; set; }
        public int CreatedBy { get; set; }
    }
}
