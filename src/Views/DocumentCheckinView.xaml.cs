using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    /// <summary>
    /// The check-in dialog: one row per checked-out document.
    /// </summary>
    public partial class DocumentCheckinView : UserControl
    {
        public DocumentCheckinView()
        {
            InitializeComponent();
        }
    }
}
