namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities
{
    /// <summary>
    /// The bureau's company, offered to template text variables.
    /// </summary>
    public class CompanyDto
    {
    }
}
