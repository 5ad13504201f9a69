/*
 * Declares an OK/Cancel dialog that creates a document from a professional template. Callers
 * supply client, user, office, fiscal year, currency code and VAT rate. Afterwards they read the
 * chosen DocumentNode, the ProfessionalTemplateTreeItem and IsOk.
 */
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface INewProfessionalDocumentTemplateVM : IOkCancelCommands, ICanRequestClose
    {
        Person Client { get; set; }
        Person User { get; set; }
        Office Company { get; set; }
        FiscalYear FiscalYear { get; set; }
        string CurrencyCode { get; set; }
        /// <summary>
        /// VatRate is a nullable double, so a missing rate can be told apart from a rate of zero.
        /// </summary>
        double? VatRate { get; set; }
        DocumentNode DocumentNode { get; }	
        ProfessionalTemplateTreeItem ProfessionalDocument { get; }	
        bool IsOk { get; }
    }
}
