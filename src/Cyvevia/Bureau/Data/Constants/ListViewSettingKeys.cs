/*
 * Keys of list-view settings, stored joined with the list-view type.
 */
namespace Cyvevia.Bureau.Data.Constants
{
    public enum ListViewSettingKeys
    {
        LastUsedDocumentOrder
    }
}
