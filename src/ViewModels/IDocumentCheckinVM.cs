/*
 * Declares the checkin dialog view model: Init takes a client and a document data facade, and the
 * model exposes the checked-out files as a bound list, a command to pick a replacement file, and
 * OK/Cancel commands with close requests.
 */
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl;
using Cyvevia.Bureau.Data.Entities;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
	internal interface IDocumentCheckinVM : IClientHolder, INotifyPropertyChanged, IOkCancelCommands, ICanRequestClose
	{
		IBoundGetter<List<ICheckedOutDocumentVM>> CheckedOutFilesB { get; set; }

		ICommand SelectReplacementFileCmd { get; set; }

		void Init(Person client, IDocumentDataFacade documentDataFacade);
	}
}
