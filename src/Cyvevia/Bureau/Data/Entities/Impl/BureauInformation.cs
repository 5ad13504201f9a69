namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// The bureau's company details, as printed on documents.
    /// </summary>
    public class BureauInformation
    {
        public int Id { get; set; }
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string Ssn { get; set; }
    }
}
