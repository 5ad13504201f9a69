/*
 * Holds the bureau base's Unity registrations in a static UnityManager built from a registration
 * delegate. The delegate maps the configurator, file, metadata, document-program and
 * period-conversion interfaces to their classes.
 */
using System;
using Cyvevia.Bureau.Base.Interfaces;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services.Impl;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks.Impl;
using Cyvevia.Bureau.Base.OtherRelatedHelper;
using Cyvevia.Bureau.Base.OtherRelatedHelper.Impl;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl;
using Unity;

namespace Cyvevia.Bureau.Base
{
    /// <summary>
    /// The registrations of the bureau's base framework.
    /// </summary>
    public static class UnityForBureauBase
    {
        public static UnityManager Mgr = new UnityManager((Action<IUnityContainer>) (container =>
        {
            // RegisterType without a lifetime gives a new instance on each resolve, so each
            // consumer gets its own configurator.
            container.RegisterType<ISetupConfigurator, SetupConfigurator>();
            // A named singleton: only resolves that ask for this name share the one Cancelable,
            // and an unnamed ICancelable resolve is not served by this registration.
            container.RegisterSingleton<ICancelable, Cancelable>("ClientCancelableNamedRegistrations");
            container.RegisterType<INjFileService, NjFileService>();
            container.RegisterType<IGetNjFileMetaData, GetNjFileMetaData>();
            container.RegisterType<IOpenNewNjDokumentProgramTask, OpenNewNjDokumentProgramTask>();
            container.RegisterType<IConvertPeriodDescriptionService, ConvertPeriodDescriptionService>();
        }));
    }
}
