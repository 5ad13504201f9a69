namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// An office of the bureau.
    /// </summary>
    public class Office
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? BureauInformationFk { get; set; }
        public BureauInformation BureauInformation { get; set; }
    }
}
