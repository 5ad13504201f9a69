/*
 * Declares a dialog that manages a folder template for the client given by ClientId. It inherits
 * save and cancel commands and the ability to ask to close, and SaveClicked records whether the
 * dialog ended through save.
 */
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data;
using Cyvevia.Bureau.Data.Entities.Impl;
using System.Windows;
using System.Windows.Threading;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface IManageFolderTemplateOnClientVM
        : ISaveCancelCommands, ICanRequestClose
    {
        bool SaveClicked { get; set; }
        int ClientId { get; set; }
    }
}
