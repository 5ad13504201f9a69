/*
 * Builds the dependency-injection setup for the document manager module. The static constructor
 * passes UnityManager a delegate that maps each of the module's interfaces to a concrete class on
 * an IUnityContainer. It then stores the manager in the shared Mgr field. The mappings cover
 * document tree and dialog view models, file and folder tasks, checkout and checkin, document
 * templates and Outlook interaction. No registration passes a lifetime manager, so under Unity's
 * default each resolve creates a new instance instead of sharing one.
 */
using System;
using Cyvevia.Bureau.Base.Commands;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks.Impl;
using Cyvevia.Bureau.Base.Modules.DocumentModule.ViewModels;
using Cyvevia.Bureau.Base.Modules.DocumentModule.ViewModels.Impl;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Data.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Facades;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Facades.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Model;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Model.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.ViewModels.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;
using Unity;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module
{
	public static class UnityForDocumentManager
	{
		/// <summary>
		/// The static constructor runs before Mgr can first be read, so the manager exists by the
		/// time any caller reaches it.
		/// </summary>
		static UnityForDocumentManager()
		{
			// Unity keeps one unnamed mapping per interface, so registering an interface a second
			// time in this delegate would replace the earlier mapping rather than add a second
			// one.
			Mgr = new UnityManager((Action<IUnityContainer>) (container =>
																 {
																	 // These are the main document manager view model,
																	 // its helper and the folder tree with its items.
																	 // Each resolve of IFolderTreeViewItemVM gives a
																	 // separate item object.
																	 container.RegisterType<IDocumentManagerVM, DocumentManagerVM>();
																	 container.RegisterType<IDocumentManagerHelper, DocumentManagerHelper>();
																	 container.RegisterType<IFolderTreeViewItemVM, FolderTreeViewItemVM>();
																	 container.RegisterType<IDocumentFolderTreeViewVM, DocumentFolderTreeViewVM>();
																	 container.RegisterType<INewDocumentVM, NewDocumentVM>();
																	 container.RegisterType<IExcelTemplateChooserVM, ExcelTemplateChooserVM>();
																	 container.RegisterType<IOfficeDocumentManager, OfficeDocumentManager>();
																	 container.RegisterType<IRenameFolderDialogVM, RenameFolderDialogVM>();
																	 container.RegisterType<IRenameDocumentDialogVM, RenameDocumentDialogVM>();
																	 // These tasks add, delete, move and rename documents
																	 // and folders. Because the registrations are
																	 // transient, every resolved task is a new object.
																	 container.RegisterType<IAddExistingFilesTask, AddExistingFilesTask>();
																	 container.RegisterType<IAddNewWordDocumentTask, AddNewWordDocumentTask>();
																	 container.RegisterType<IAddNewExcelDocumentTask, AddNewExcelDocumentTask>();
																	 container.RegisterType<IDeleteFileTask, DeleteFileTask>();
																	 container.RegisterType<IMoveDocumentNodeTask, MoveDocumentNodeTask>();
																	 container.RegisterType<IAddNewDocumentNodeTask, AddNewDocumentNodeTask>();
																	 container.RegisterType<IRenameArchiveFolderTask, RenameArchiveFolderTask>();
																	 container.RegisterType<IRenameDocumentNameTask, RenameDocumentNameTask>();

																	 container.RegisterType<ICopyDocumentTask, CopyDocumentTask>();
																	 container.RegisterType<IBackUpNjFileTask, BackUpNjFileTask>();
																	 container.RegisterType<IMoveDocumentTask, MoveDocumentTask>();
																	 container.RegisterType<ICopyToClipboardTask, CopyToClipboardTask>();
																	 container.RegisterType<IValidateFolderOrFileNameTask, ValidateFolderOrFileNameTask>();
																	 // The validation result type is registered too, so
																	 // resolving IValidateFolderOrFileNameResult through
																	 // the container yields a new
																	 // ValidateFolderOrFileNameResult each time.
																	 container.RegisterType<IValidateFolderOrFileNameResult, ValidateFolderOrFileNameResult>();


																	 // These cover checkout and checkin: the settings and
																	 // path dialogs, the facades over checkout and
																	 // document data, and the check-in service and dialog
																	 // task. They also include the task that reports
																	 // whether a document node holds checked-out content.
																	 container.RegisterType<IConfigureCheckoutSettingsVM, ConfigureCheckoutSettingsVM>();
																	 container.RegisterType<ICheckoutFacade, CheckoutFacade>();
																	 container.RegisterType<IDocumentDataFacade, DocumentDataFacade>();
																	 container.RegisterType<IShowCheckoutPathAlterationDialogTask, ShowCheckoutPathAlterationDialogTask>();
																	 container.RegisterType<IAlterCheckoutPathDialogVM, AlterCheckoutPathDialogVM>();
																	 container.RegisterType<IDocumentCheckoutVM, DocumentCheckoutVM>();
																	 container.RegisterType<IDocumentCheckinVM, DocumentCheckinVM>();
																	 container.RegisterType<ICheckedOutDocumentVM, CheckedOutDocumentVM>();
																	 container.RegisterType<ICheckinDocumentDialogTask, CheckinDocumentDialogTask>();
																	 container.RegisterType<ICheckinService, CheckinService>();
																	 container.RegisterType<IProfessionalLinkFacade, ProfessionalLinkFacade>();
																	 container.RegisterType<IProfessionalDocumentTreeService, ProfessionalDocumentTreeService>();
																	 container.RegisterType<IDocumentNodeHasCheckedOutContentTask, DocumentNodeHasCheckedOutContentTask>();
																	 container.RegisterType<IManageFolderTemplateOnClientVM, ManageFolderTemplateOnClientVM>();

																	 container.RegisterType<IDocumentManagerModuleAppServicesProxy, DocumentManagerModuleAppServicesProxy>();

																	 // These are the new-folder, validation and document
																	 // selection dialogs, plus document creation from
																	 // templates. They also include the professional and
																	 // office template trees with their items, and field
																	 // replacement in office documents.
																	 container.RegisterType<INewFolderDialogVM, NewFolderDialogVM>();
																	 container.RegisterType<IDocValidatorVM, DocValidatorVM>();
																	 container.RegisterType<ISelectDocumentDialogVM, SelectDocumentDialogVM>();
																	 container.RegisterType<INewDocumentFromTemplateVM, NewDocumentFromTemplateVM>();
																	 container.RegisterType<ICreateDocumentFromTemplateTask, CreateDocumentFromTemplateTask>();
																	 container.RegisterType<INewProfessionalDocumentTemplateVM, NewProfessionalDocumentTemplateVM>();
																	 container.RegisterType<IProfessionalDocumentTemplateTreeVM, ProfessionalDocumentTemplateTreeVM>();
																	 container.RegisterType<IProfessionalDocumentTemplateTreeViewItemVM, ProfessionalDocumentTemplateTreeViewItemVm>();
																	 container.RegisterType<IOfficeDocumentTemplateTreeVM, OfficeDocumentTemplateTreeVM>();
																	 container.RegisterType<IOfficeDocumentTemplateTreeViewItemVM, OfficeDocumentTemplateTreeViewItemVm>();
																	 container.RegisterType<IOfficeDocumentFieldsReplacer, OfficeDocumentFieldsReplacer>();
																	 // FileSystem is written with its
																	 // Source.ViewModels.Impl prefix, so the mapping
																	 // names exactly that class.
																	 container.RegisterType<IFileSystem, Source.ViewModels.Impl.FileSystem>();

																	 // OUTLOOK INTERACTION
																	 container.RegisterType<ISendEmailTask, SendEmailTask>();
																	 // These support Outlook interaction, including
																	 // ExportActivityTask, which copies an activity into
																	 // an Outlook appointment.
																	 container.RegisterType<ISelectMultiPersonVM, SelectMultiPersonVM>();
																	 container.RegisterType<ISendMailCommand, SendMailCommand>();
																	 container.RegisterType<IExportActivityTask, ExportActivityTask>();

																 }));
		}

		/// <summary>
		/// Other code reaches the module's registrations through this public static field, which
		/// the static constructor fills.
		/// </summary>
		public static UnityManager Mgr;
	}
}
