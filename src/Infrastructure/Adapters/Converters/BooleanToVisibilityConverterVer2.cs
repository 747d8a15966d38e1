/*
 * Converts a bool to a WPF Visibility and back for data binding. A true value gives Visible.
 * False, null or any non-bool value gives Hidden rather than Collapsed, so the element keeps its
 * layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Converters;

internal class BooleanToVisibilityConverterVer2 : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        bool booleanValue = false;

        if (value is bool)
        {
            booleanValue = (bool)value;
        }
        else if (value is bool?)
        {
            bool? nullableBoolean = (bool?)value;
            booleanValue = nullableBoolean.HasValue ? nullableBoolean.Value : false;
        }

        return booleanValue ? Visibility.Visible : Visibility.Hidden;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value is System.Windows.Visibility)
        {
            // Only Visible maps back to true; Hidden, Collapsed and any value that is not a
            // Visibility give false.
            return (Visibility)value == Visibility.Visible ? true : false;
        }

        return false;
    }
}
