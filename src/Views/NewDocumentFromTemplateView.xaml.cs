/*
 * Code-behind of a WPF user control; it only builds the view from its XAML.
 */
using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    public partial class NewDocumentFromTemplateView : UserControl
    {
        public NewDocumentFromTemplateView()
        {
            InitializeComponent();
        }
    }
}
