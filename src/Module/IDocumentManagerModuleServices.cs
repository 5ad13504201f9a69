namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module
{
    /// <summary>
    /// The document manager module as the host program sees it.
    /// </summary>
    public interface IDocumentManagerModuleServices
    {
    }
}
