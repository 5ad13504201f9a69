namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities
{
    /// <summary>
    /// The kind of audit plan a professional template belongs to, as the template service sends it (a number).
    /// </summary>
    public enum AuditPlanTypeEnum
    {
    }
}
