namespace Cyvevia.Base.Services.DialogService.DialogProvider.Factory
{
    /// <summary>
    /// The buttons of a message box.
    /// </summary>
    public enum DialogButtons
    {
        Ok,
        YesNo,
        OkCancel
    }
}
