namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// An address of a person; AddressTypeFk holds an AddressTypeEnum value.
    /// </summary>
    public class Address
    {
        public int Id { get; set; }
        public int PersonFk { get; set; }
        public int AddressTypeFk { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
    }
}
