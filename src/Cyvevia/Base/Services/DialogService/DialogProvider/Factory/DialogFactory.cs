namespace Cyvevia.Base.Services.DialogService.DialogProvider.Factory
{
    /// <summary>
    /// Holds the maker that every dialog goes through: the WPF one in the program, a test's own in tests.
    /// </summary>
    public static class DialogFactory
    {
        public static IDialogMaker Maker { get; set; } = new WpfDialogMaker();
    }
}
