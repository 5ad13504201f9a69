using System.ComponentModel;

namespace Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl
{
    /// <summary>
    /// A computed value a view binds to; RefreshAllBindings makes the view read it again.
    /// </summary>
    public interface IBoundGetter<T> : INotifyPropertyChanged
    {
        T Value { get; }

        void RefreshAllBindings();
    }
}
