/*
 * Holds a settable value for a view. Every set stores the new value, raises PropertyChanged for
 * Value and then calls After with the old value.
 */
using System;
using System.ComponentModel;

namespace Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl
{
    public class BoundProperty<T> : IBoundProperty<T>
    {
        private T value;

        public BoundProperty(T initialValue)
        {
            value = initialValue;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Action<T> After { get; set; }

        public T Value
        {
            get { return value; }
            set
            {
                T oldValue = this.value;
                this.value = value;
                // Notification comes before After, and both run even when the new value equals the
                // old one.
                RefreshAllBindings();
                After?.Invoke(oldValue);
            }
        }

        public void RefreshAllBindings()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        }
    }
}
