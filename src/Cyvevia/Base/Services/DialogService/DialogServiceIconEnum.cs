namespace Cyvevia.Base.Services.DialogService
{
    /// <summary>
    /// The icon a message box shows; No shows none.
    /// </summary>
    public enum DialogServiceIconEnum
    {
        No,
        Info,
        Information,
        Question,
        Warning,
        Error
    }
}
