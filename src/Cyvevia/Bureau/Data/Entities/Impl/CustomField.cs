namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A person's value of a user-defined field; a field bound to fiscal years has one per year.
    /// Dates are stored as "yyyyMMdd".
    /// </summary>
    public class CustomField
    {
        public int Id { get; set; }
        public int PersonFk { get; set; }
        public int CustomFieldDefinitionFk { get; set; }
        public CustomFieldDefinition CustomFieldDefinition { get; set; }
        public int? FiscalYearFk { get; set; }
        public string Value { get; set; }
    }
}
