using System.Collections.ObjectModel;

namespace Cyvevia.Bureau.Base.Services.SetupConfiguration
{
    /// <summary>
    /// A collection a view binds to.
    /// </summary>
    public interface IBoundCollection<T>
    {
        ObservableCollection<T> Value { get; }
    }
}
