namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities
{
    /// <summary>
    /// The client a document is made for, offered to template text variables.
    /// </summary>
    public class StakeholderDto
    {
    }
}
