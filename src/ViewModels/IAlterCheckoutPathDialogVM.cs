/*
 * Declares the OK/Cancel dialog view model for changing the checkout path: a bound current path,
 * select and reset commands, and a settable database context.
 */
using System.Windows.Input;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    internal interface IAlterCheckoutPathDialogVM : IOkCancelCommands, ICanRequestClose
    {
        #region Commands

        ICommand SelectCmd { get; set; }
        ICommand ResetCmd { get; set; }
        #endregion

        IBoundProperty<string> CurrentPathB { get; set; }

        IBureauDbContext DbContext { get; set; }
    }
}
