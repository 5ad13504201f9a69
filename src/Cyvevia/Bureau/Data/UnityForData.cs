/*
 * Registers the data layer's facades, tasks and folder-template services with a Unity container,
 * through the action handed to a UnityManager. Each interface maps to one class with Unity's
 * default transient lifetime. As a result, every resolve builds a new instance, whose
 * IBureauDbContext comes from the host's registration.
 */
using System;
using Cyvevia.Bureau.Base.Modules.FolderTemplate;
using Cyvevia.Bureau.Base.Modules.FolderTemplate.Impl;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Tasks;
using Cyvevia.Bureau.Base.Tasks.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades;
using Cyvevia.Bureau.Data.Services.DbFacades.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure.Impl;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Data.Services.Documents.Impl;
using Cyvevia.Bureau.Data.Services.FolderTemplates;
using Cyvevia.Bureau.Data.Services.FolderTemplates.Impl;
using Cyvevia.Bureau.Data.Tasks.Documents;
using Cyvevia.Bureau.Data.Tasks.Documents.Impl;
using Unity;

namespace Cyvevia.Bureau.Data
{
    /// <summary>
    /// The registrations of the bureau's data layer. The database context (IBureauDbContext) is
    /// registered by the host.
    /// </summary>
    public static class UnityForData
    {
        /// <summary>
        /// The cast gives the lambda its delegate type, Action&lt;IUnityContainer&gt;.
        /// </summary>
        public static UnityManager Mgr = new UnityManager((Action<IUnityContainer>) (container =>
        {
            container.RegisterType<IDocumentDbFacade, DocumentDbFacade>();
            container.RegisterType<IDocumentFolderDbFacade, DocumentFolderDbFacade>();
            container.RegisterType<IFiscalYearDbFacade, FiscalYearDbFacade>();
            container.RegisterType<IWorkYearDbFacade, WorkYearDbFacade>();
            container.RegisterType<IAdminDataFacade, AdminDataFacade>();
            container.RegisterType<IClientDataFacade, ClientDataFacade>();
            // The facades that work with document files. FolderTemplateOnClientService resolves
            // IDocumentFolderFacade through the configurator, so that registration must stay.
            container.RegisterType<IDocumentFacade, DocumentFacade>();
            container.RegisterType<IDocumentFolderFacade, DocumentFolderFacade>();
            container.RegisterType<IDocumentManagerFacade, DocumentManagerFacade>();
            container.RegisterType<IGetNewDocumentObjectTask, GetNewDocumentObjectTask>();
            container.RegisterType<IGetContactPersonTask, GetContactPersonTask>();
            // One class serves both folder-template interfaces. Because the lifetime is transient,
            // resolving the two interfaces gives separate instances.
            container.RegisterType<IApplyFolderTemplateOnClientService, FolderTemplateOnClientService>();
            container.RegisterType<IClearFolderTemplateFlagsOnClientService, FolderTemplateOnClientService>();
            container.RegisterType<IConnectDocumentNodeToTemplateTask, ConnectDocumentNodeToTemplateTask>();
            container.RegisterType<IDisconnectDocumentNodeFromTemplateTask, DisconnectDocumentNodeFromTemplateTask>();
        }));
    }
}
