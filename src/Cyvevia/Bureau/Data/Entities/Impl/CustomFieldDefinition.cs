namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A user-defined field; CustomFieldTypeFk holds a CustomFieldTypeEnum value.
    /// </summary>
    public class CustomFieldDefinition
    {
        public int Id { get; set; }
        public int CustomFieldTypeFk { get; set; }
        public bool IsFiscalYearBond { get; set; }
        public int Order { get; set; }
    }
}
