using System;
using Cyvevia.Bureau.Base.Services.Impl;
using Unity;

namespace Cyvevia.Bureau.Data
{
    /// <summary>
    /// The registrations of the bureau's data layer.
    /// </summary>
    public static class UnityForData
    {
        public static UnityManager Mgr = new UnityManager((Action<IUnityContainer>) (container =>
        {
        }));
    }
}
