using System;
using System.ComponentModel;

namespace Cyvevia.Bureau.Base.Services.SetupConfiguration
{
    /// <summary>
    /// A value a view binds to. After is called with the old value once the value has been set.
    /// </summary>
    public interface IBoundProperty<T> : INotifyPropertyChanged
    {
        T Value { get; set; }

        Action<T> After { get; set; }

        void RefreshAllBindings();
    }
}
