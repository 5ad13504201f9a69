namespace Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks
{
    /// <summary>
    /// What a folder name check found: the message for the user, or null when the name is good.
    /// </summary>
    public interface IValidateFolderOrFileNameResult
    {
        string ErrorMessage { get; set; }
    }
}
