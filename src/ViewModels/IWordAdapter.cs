using Cyvevia.Bureau.Converters;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Entities.Impl.Extend;
using Cyvevia.Bureau.Data.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities;
using Cyvevia.Bureau.Services;
using Cyvevia.Bureau.Ui;
using Cyvevia.Bureau.ViewComponents.DynamicObjectList;
using Cyvevia.Bureau.ViewModels.Impl.DocumentManagerViewModels;
using Unity;
using Microsoft.Win32;
using System.Collections.Generic;
using Cyvevia.Bureau.Controller;
using GlobalConstants = Cyvevia.Bureau.Constants.GlobalConstants;
using Cyvevia.Base.Logging;
using Cyvevia.Bureau.Data;
using Cyvevia.Bureau.ViewModels.Impl.MainWindowControlPanelPartTreeViews;
using Cyvevia.Base.Constants;
using Cyvevia.Bureau.QueryDump.Data.ScannedDocumentCsv;
using Cyvevia.Bureau.Constants;
using Cyvevia.Bureau.Data.Impl.Entities;
using Cyvevia.Bureau.Framework;
using Cyvevia.Bureau.Main.BureauAppViewModels;
using Cyvevia.Bureau.Main.BureauAppViewModels.Repository;
using Cyvevia.Bureau.Main.Command;
using Cyvevia.Bureau.Messages.Repository;
using Cyvevia.Bureau.QueryDump;
using Cyvevia.Bureau.QueryDump.CsvDump.BalanceAccountOpBalans;
using Cyvevia.Bureau.UiCsv;
using Cyvevia.Bureau.ViewModels.Impl.Dump;
using Globals = Cyvevia.Bureau.Constants.GlobalConstants;
using Helpers = Cyvevia.Base.Utility.CSharpHelpers;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    /// <summary>
    /// Fills fields in a text document and opens it in the word processor.
    /// </summary>
    public interface IWordAdapter
    {
        /// <summary>
        /// Each key names a field in the document that is replaced by its paired value.
        /// </summary>
        void ReplaceFieldsWithActualContent(string wordDocumentFilePath, IEnumerable<KeyValuePair<string, string>> fieldsWithValues);
        void StartWord(string wordDocumentFilePath);
    }
}
