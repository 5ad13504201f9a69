using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    /// <summary>
    /// The validation dialog's content: documents whose file is missing; its DataContext is a
    /// DocValidatorVM.
    /// </summary>
    public partial class DocValidatorView : UserControl
    {
        public DocValidatorView()
        {
            InitializeComponent();
        }
    }
}
