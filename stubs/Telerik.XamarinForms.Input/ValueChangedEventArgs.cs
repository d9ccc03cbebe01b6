// Stands in for Telerik UI for Xamarin's Telerik.XamarinForms.Common.ValueChangedEventArgs<T>: the old and new
// value a Telerik control reports when one of its values changes.
using System;

namespace Telerik.XamarinForms.Common
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T previousValue, T newValue)
        {
            PreviousValue = previousValue;
            NewValue = newValue;
        }

        public T PreviousValue { get; }

        public T NewValue { get; }
    }
}
