/*
 * Backs a chooser for creating an Excel workbook either blank or from a template in a chosen
 * folder. Setting ExcelTemplatePathB, by binding or by the browse command, runs a hook. The hook
 * creates the folder if it is missing and refills AvailableExcelTemplatesB with the Excel file
 * names found there. The browse command is enabled only while CreateNewExcelWorkbookFromTemplateB
 * is true. IsOk refuses that mode until a template is selected.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services;
using Cyvevia.Base.Services.DialogService;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    public class ExcelTemplateChooserVM : ViewModelBase, IExcelTemplateChooserVM
    {
        public ExcelTemplateChooserVM(ISetupConfigurator configurator)
        {
            BrowseExcelTemplateFolder = configurator.CreateCommand(BrowseExcelTemplateFolderCommandExecute, BrowseExcelTemplateFolderCommandCanExecute);

            // The collection is assigned here because PopulateTemplates clears and fills it in
            // place and never replaces it, so the bound list keeps one object for the view model's
            // life.
            AvailableExcelTemplatesB = configurator.Create<ObservableCollection<string>>();
            AvailableExcelTemplatesB.Value = new ObservableCollection<string>();

            FileNameToCreateB = configurator.Create<string>();

            ExcelTemplatePathB = configurator.Create<string>();
            // Every change of the template path lists the folder again, so callers need not call
            // Refresh after setting it.
            ExcelTemplatePathB.After = x => AfterTemplatePathSet();

            CreateNewExcelWorkbookB = configurator.Create<bool>();
            CreateNewExcelWorkbookFromTemplateB = configurator.Create<bool>();

            SelectedExcelTemplateB = configurator.Create<string>();

            // A blank workbook is the starting choice.
            this.CreateNewExcelWorkbookB.Value = true;
        }
        public ICommand BrowseExcelTemplateFolder { get; set; }
        public IBoundProperty<ObservableCollection<string>> AvailableExcelTemplatesB { get; set; }
        public IBoundProperty<string> FileNameToCreateB { get; set; }
        public IBoundProperty<string> SelectedExcelTemplateB { get; set; }
        public IBoundProperty<string> ExcelTemplatePathB { get; set; }
        public IBoundProperty<bool> CreateNewExcelWorkbookB { get; set; }
        public IBoundProperty<bool> CreateNewExcelWorkbookFromTemplateB { get; set; }
        private void AfterTemplatePathSet()
        {
            try
            {
                // A null or empty path skips folder creation. PopulateTemplates then still runs
                // and, because Directory.Exists is false for such a path, leaves the list empty.
                if (ExcelTemplatePathB != null && !string.IsNullOrEmpty(ExcelTemplatePathB.Value))
                    if (!Directory.Exists(ExcelTemplatePathB.Value))
                    {
                        Directory.CreateDirectory(ExcelTemplatePathB.Value);
                    }
            }
            catch (Exception e)
            {
                // Failures such as an invalid path or denied access are shown to the user rather
                // than thrown, and the list is still refreshed below.
                DialogProvider.MessageBox.Ok.Show(e.Message, ResourcesDocumentManagerModule.Wrong_After_TemplatePath_Set, DialogServiceIconEnum.Error);
            }
            PopulateTemplates();
        }
        /// <summary>
        /// Rescans the current folder, picking up template files added or removed since the path
        /// was set.
        /// </summary>
        public void Refresh()
        {

            PopulateTemplates();
        }
        /// <summary>
        /// Lists bare file names only, so callers must combine a selected entry with
        /// ExcelTemplatePathB to reach the file. The pattern "*.xl*" matches any extension starting
        /// with xl, such as .xls, .xlsx or .xltx. A path that is not set or not a folder lists nothing.
        /// </summary>
        private void PopulateTemplates()
        {
            AvailableExcelTemplatesB.Value.Clear();
            if (!Directory.Exists(ExcelTemplatePathB.Value)) return;

            string[] files = Directory.GetFiles(ExcelTemplatePathB.Value, "*.xl*");
            foreach (string file in files)
            {
                AvailableExcelTemplatesB.Value.Add(Path.GetFileName(file));
            }
        }
        private void BrowseExcelTemplateFolderCommandExecute()
        {
            using FolderBrowserDialog dlg = new FolderBrowserDialog();

            var result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                ExcelTemplatePathB.Value = dlg.SelectedPath;
            }

        }
        /// <summary>
        /// Browsing for a folder is allowed only in template mode.
        /// </summary>
        private bool BrowseExcelTemplateFolderCommandCanExecute()
        {
            return CreateNewExcelWorkbookFromTemplateB.Value;
        }
        /// <summary>
        /// Warns the user and returns false only when template mode is on and no template name is
        /// selected; the blank-workbook mode always passes.
        /// </summary>
        public bool IsOk()
        {
            if (CreateNewExcelWorkbookFromTemplateB.Value && string.IsNullOrEmpty(SelectedExcelTemplateB.Value))
            {
                DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.Must_Select_Template, "", DialogServiceIconEnum.Warning);
                return false;
            }
            return true;
        }
    }
}
