using System;
using Unity;

namespace Cyvevia.Bureau.Base.Services.Impl
{
    /// <summary>
    /// The bureau's name for the application framework's UnityManager.
    /// </summary>
    public class UnityManager : Cyvevia.Base.Modules.AppFramework.Model.Services.UnityManager
    {
        public UnityManager(Action<IUnityContainer> registrations) : base(registrations)
        {
        }
    }
}
