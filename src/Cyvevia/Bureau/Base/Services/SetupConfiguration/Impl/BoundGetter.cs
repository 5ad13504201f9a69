/*
 * Calls the getter on every read of Value and caches nothing, so a view sees changes only after
 * RefreshAllBindings raises PropertyChanged for Value.
 */
using System;
using System.ComponentModel;

namespace Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl
{
    public class BoundGetter<T> : IBoundGetter<T>
    {
        private readonly Func<T> getter;

        public BoundGetter(Func<T> getter)
        {
            this.getter = getter;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value => getter();

        public void RefreshAllBindings()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        }
    }
}
