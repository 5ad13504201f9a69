namespace Cyvevia.Bureau.Data.Enums
{
    /// <summary>
    /// The values of CustomFieldDefinition.CustomFieldTypeFk.
    /// </summary>
    public enum CustomFieldTypeEnum
    {
        Text = 1,
        Date = 2
    }
}
