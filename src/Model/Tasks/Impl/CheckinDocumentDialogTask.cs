/*
 * Opens the modal check-in dialog for one client. Show resolves a check-in view model from the
 * setup configurator, initialises it with the client and the document data facade, and then
 * displays it as a DocumentCheckinView. Init has to come before ShowDialog so the dialog opens
 * with its client and facade already set.
 */
using System.Windows;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    internal class CheckinDocumentDialogTask : ICheckinDocumentDialogTask
    {
        private readonly ISetupConfigurator setupConfigurator;

        public CheckinDocumentDialogTask(ISetupConfigurator setupConfigurator)
        {
            this.setupConfigurator = setupConfigurator;
        }

        public void Show(Person client, IDocumentDataFacade documentDataFacade)
        {
            IDocumentCheckinVM documentCheckinVM = setupConfigurator.Resolve<IDocumentCheckinVM>();
            documentCheckinVM.Init(client, documentDataFacade);
            // The dialog opens at 750 by 500, can be resized, is centred on its owner, has a close
            // button and gets no taskbar entry.
            documentCheckinVM.ShowDialog<DocumentCheckinView>(new DialogOptions
            {
                AllowResize = true,
                DialogTitle = ResourcesDocumentManagerModule.Check_In_Documents,
                ShowInTaskBar = false,
                UseCloseButton = true,
                DialogSize = new Size(750, 500),
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            });
        }
    }
}
