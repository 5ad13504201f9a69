namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A document of a signing case: the document sent (DocumentFk) and the signed one that came
    /// back (SignedDocumentFk).
    /// </summary>
    public class DigitalSignatureDocument
    {
        public int Id { get; set; }
        public int CaseFileFk { get; set; }
        public DigitalSignatureCaseFile DigitalSignatureCaseFile { get; set; }
        public int DocumentFk { get; set; }
        public int? SignedDocumentFk { get; set; }
    }
}
