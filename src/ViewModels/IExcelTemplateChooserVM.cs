using System.Collections.ObjectModel;
using System.Windows.Input;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    /// <summary>
    /// Choice between a blank Excel workbook and one made from a template in a template folder.
    /// </summary>
    public interface IExcelTemplateChooserVM
    {
        ICommand BrowseExcelTemplateFolder { get; set; }
        IBoundProperty<ObservableCollection<string>> AvailableExcelTemplatesB { get; set; }
        IBoundProperty<string> FileNameToCreateB { get; set; }
        IBoundProperty<string> SelectedExcelTemplateB { get; set; }
        /// <summary>
        /// Setting it creates the folder when missing and lists its templates.
        /// </summary>
        IBoundProperty<string> ExcelTemplatePathB { get; set; }
        IBoundProperty<bool> CreateNewExcelWorkbookB { get; set; }
        IBoundProperty<bool> CreateNewExcelWorkbookFromTemplateB { get; set; }
        void Refresh();
        /// <summary>
        /// False, after telling the user, when template mode has no template selected.
        /// </summary>
        bool IsOk();
    }
}
