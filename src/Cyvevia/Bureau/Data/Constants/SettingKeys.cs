namespace Cyvevia.Bureau.Data.Constants
{
    /// <summary>
    /// The names of the stored settings (entity Setting).
    /// </summary>
    public enum SettingKeys
    {
        DocumentTemplateFolderPath,
        WorkYear
    }
}
