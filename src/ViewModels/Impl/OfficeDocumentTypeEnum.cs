/*
 * Lists the office application kinds used when creating documents, with explicit values 0 to 2.
 */
namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    public enum OfficeDocumentTypeEnum
    {
        Excel = 0,
        Word = 1,
        Outlook = 2,
    }
}
