/*
 * Declares a service that creates a new office document of a given OfficeDocumentTypeEnum kind at
 * a file path, or an Excel workbook from a template file. Each call returns a bool for success.
 */
using System.Windows.Forms;
using log4net;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface IOfficeDocumentManager
    {
        string FileNameWithExtension { get; set; }
        bool NewOfficeDocument(OfficeDocumentTypeEnum officeDocumentType, string filePath);
        bool NewExcelWorkbookFromTemplate(OfficeDocumentTypeEnum officeDocumentType, string filePath, string templateFile);
    }
}
