using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Views
{
    /// <summary>
    /// The recipients dialog: the addresses to tick with their recipient type, and the mail's subject and text.
    /// Its DataContext is an ISelectMultiPersonVM.
    /// </summary>
    public partial class SelectMultiPersonView : UserControl
    {
        public SelectMultiPersonView()
        {
            InitializeComponent();
        }
    }
}
