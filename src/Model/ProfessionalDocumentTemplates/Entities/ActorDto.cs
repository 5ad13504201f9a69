namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities
{
    /// <summary>
    /// A person acting for the bureau (the employee), offered to template text variables.
    /// </summary>
    public class ActorDto
    {
    }
}
