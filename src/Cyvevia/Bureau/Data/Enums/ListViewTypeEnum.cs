namespace Cyvevia.Bureau.Data.Enums
{
    /// <summary>
    /// The list views whose settings are stored per administrator.
    /// </summary>
    public enum ListViewTypeEnum
    {
        Documents
    }
}
