/*
 * Declares an OK/Cancel dialog that creates a document from a template. Callers set the client,
 * user and office before use. After the dialog closes they read the result: file name, template
 * path, target DocumentNode, custom text lines, contact person text, the ExtendedReplace flag and
 * IsOk.
 */
using System.Collections.Generic;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface INewDocumentFromTemplateVM : IOkCancelCommands, ICanRequestClose
    {
        Person Client { get; set; }
        Person User { get; set; }
        Office Company { get; set; }
        /// <summary>
        /// CustomText, like the other results below, has only a getter, so callers read the outcome
        /// but cannot change it.
        /// </summary>
        IList<string> CustomText { get; }
        bool ExtendedReplace { get; }
        string FileName { get; }
        DocumentNode DocumentNode { get; }
        string TemplatePath { get; }
        string ContactPersonFieldContent { get; }
        bool IsOk { get; }
    }
}
