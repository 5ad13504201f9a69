using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    /// <summary>
    /// The checkout settings: the administrator's checkout folder and the button that changes it.
    /// </summary>
    public partial class ConfigureCheckoutSettingsView : UserControl
    {
        public ConfigureCheckoutSettingsView()
        {
            InitializeComponent();
        }
    }
}
