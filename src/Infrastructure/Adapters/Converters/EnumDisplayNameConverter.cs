/*
 * Turns an enum value into the Name of the DisplayAttribute on its field, so enums show readable
 * labels in one-way WPF bindings. Null gives an empty string, and converting back always throws.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Windows.Data;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Converters;

internal sealed class EnumDisplayNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value == null)
            return string.Empty;

        var enumValue = value.ToString() ?? string.Empty;
        // A value with no matching field, such as an undefined numeric value, gets a null member,
        // so its ToString text is returned unchanged.
        var member = value.GetType().GetField(enumValue);

        return member?.GetCustomAttribute<DisplayAttribute>()?.Name ?? enumValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
