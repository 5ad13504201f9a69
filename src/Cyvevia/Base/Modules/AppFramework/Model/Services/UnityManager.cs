using System;
using Unity;

namespace Cyvevia.Base.Modules.AppFramework.Model.Services
{
    /// <summary>
    /// Holds a set of container registrations and applies them to a container on request.
    /// </summary>
    public class UnityManager
    {
        private readonly Action<IUnityContainer> registrations;

        public UnityManager(Action<IUnityContainer> registrations)
        {
            this.registrations = registrations;
        }

        public IUnityContainer Decorate(IUnityContainer container)
        {
            registrations(container);
            return container;
        }
    }
}
