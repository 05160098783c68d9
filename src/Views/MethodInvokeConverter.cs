/*
 * One-way WPF converter that calls a parameterless method, named by the binding's
 * ConverterParameter, on the bound value. It expects that method to return a sequence of JSON
 * tokens and yields the children of the first token. A missing value, parameter, method or token
 * each gives UnsetValue, so the binding falls back.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;

#endregion

namespace Views
{
    public sealed class MethodInvokeConverter : IValueConverter
    {
        #region Methods

        [NotNull]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string propertyName = parameter as string;
            if (value is null || propertyName is null)
                return DependencyProperty.UnsetValue;

            // Type.EmptyTypes limits the lookup to the public overload with no parameters; a
            // property getter is found only by its get_ name.
            MethodInfo getter = value.GetType().GetMethod(propertyName, Type.EmptyTypes);
            if (getter is null)
                return DependencyProperty.UnsetValue;

            var tokens = (IEnumerable<JToken>)getter.Invoke(value, new object[0]);
            // Only the children of the first token are shown; a null or empty sequence yields UnsetValue.
            JToken first = tokens?.FirstOrDefault();
            if (first is null)
                return DependencyProperty.UnsetValue;
            return first.Children();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(GetType().Name + " only supports one-way binding and should never be called back.");
        }

        #endregion
    }
}
