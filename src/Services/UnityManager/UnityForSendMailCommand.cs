/*
 * Holds a shared Unity manager built from an action that decorates a container with the
 * bureau-base and data registrations. The static constructor creates Mgr before its first use.
 */
using Unity;
using System.Diagnostics.CodeAnalysis;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Services.UnityManager
{
    [ExcludeFromCodeCoverage]
    public static class UnityForSendMailCommand
    {
        public static Cyvevia.Base.Modules.AppFramework.Model.Services.UnityManager Mgr;

        //############# Method to Decorate ##########################
        private static System.Action<IUnityContainer> container = (IUnityContainer container) =>
        {
            Bureau.Base.UnityForBureauBase.Mgr.Decorate(container);
            Bureau.Data.UnityForData.Mgr.Decorate(container);
        };

        static UnityForSendMailCommand()
        {
            Mgr = new Cyvevia.Base.Modules.AppFramework.Model.Services.UnityManager(container);
        }
    }
}
