/*
 * Declares a settings view model pairing an admin data facade with a bound getter for the current
 * checkout path and a command to alter it.
 */
using System.Windows.Input;
using Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
	public interface IConfigureCheckoutSettingsVM
	{
		IAdminDataFacade Facade { get; set; }
		IBoundGetter<string> CurrentPathB { get; set; }
		ICommand AlterCmd { get; set; }
	}
}
