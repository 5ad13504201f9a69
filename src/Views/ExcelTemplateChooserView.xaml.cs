/*
 * A WPF user control whose code-behind only calls InitializeComponent to build it from XAML.
 */
using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    public partial class ExcelTemplateChooserView : UserControl
    {
        public ExcelTemplateChooserView()
        {
            InitializeComponent();
        }
    }
}
