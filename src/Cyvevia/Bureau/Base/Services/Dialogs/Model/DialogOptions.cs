using System.Windows;

namespace Cyvevia.Bureau.Base.Services.Dialogs.Model
{
    /// <summary>
    /// How DialogWorkspace shows a view. The size is kept as numbers so the class loads where WPF is
    /// missing.
    /// </summary>
    public class DialogOptions
    {
        public string DialogTitle { get; set; }

        public bool HideOkCancelButtons { get; set; }

        public bool AllowResize { get; set; }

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
    }
}
