namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A client's contact person and mail address.
    /// </summary>
    public class SlimContactPerson
    {
        public int PersonId { get; set; }
        public string EmailId { get; set; }
    }
}
