using System.Windows;

namespace Cyvevia.Base.Services.DialogService.DialogProvider
{
    /// <summary>
    /// How ShowDialogDefault shows its window. Size and start location are kept as numbers so the class
    /// loads where WPF is missing.
    /// </summary>
    public class DialogOptions
    {
        private int startupLocation = (int) WindowStartupLocation.CenterOwner;

        public string DialogTitle { get; set; }

        public bool AllowResize { get; set; }

        public bool ShowInTaskBar { get; set; } = true;

        /// <summary>
        /// Whether the title bar's close button closes the dialog.
        /// </summary>
        public bool UseCloseButton { get; set; }

        /// <summary>
        /// Width and height; NaN sizes the window to its content.
        /// </summary>
        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        public Size DialogSize
        {
            get { return new Size(Width, Height); }
            set { Width = value.Width; Height = value.Height; }
        }

        public WindowStartupLocation WindowStartupLocation
        {
            get { return (WindowStartupLocation) startupLocation; }
            set { startupLocation = (int) value; }
        }
    }
}
