/*
 * Holds one observable collection made with the object; callers change its items but cannot
 * replace it.
 */
using System.Collections.ObjectModel;

namespace Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl
{
    public class BoundCollection<T> : IBoundCollection<T>
    {
        public ObservableCollection<T> Value { get; } = new ObservableCollection<T>();
    }
}
