namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities
{
    /// <summary>
    /// A date offered to template text variables.
    /// </summary>
    public class DateObjectDto
    {
    }
}
