/*
 * Declares the checkout panel view model: commands to check out, check in, undo and clear, a bound
 * pending-checkout count and list, visibility for the checkin/checkout controls, and a
 * RefreshRequested callback alongside RefreshState and a count update method.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl;
using Cyvevia.Bureau.Data.Entities;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
	public interface IDocumentCheckoutVM : IClientHolder, INotifyPropertyChanged
	{
        IBoundProperty<Visibility> CheckInCheckOutVisibleB { get; set; }
		ICommand CheckoutCmd { get; set; }
		ICommand CheckinCmd { get; set; }
		ICommand UndoCheckoutCmd { get; set; }
		ICommand ClearCmd { get; set; }
		IBoundGetter<string> PendingCheckoutsCountB { get; set; }
		Action RefreshRequested { get; set; }
		IBoundProperty<List<string>> PendingCheckoutsListB { get; set; }
		void RefreshState();
		void UpdateCheckedOutDocumentsCount();
	}
}
