/*
 * Checks that a text is a hexadecimal number inside a fixed unsigned range. The failure message
 * shows both bounds as eight hex digits grouped by byte.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.InterfaceLora.Properties;
using System.Globalization;
using System.Text;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;

internal class HexValueRangeValidator : IValidator<string>
{
    private readonly uint _minValue;
    private readonly uint _maxValue;

    public HexValueRangeValidator(uint minValue, uint maxValue)
    {
        _minValue = minValue;
        _maxValue = maxValue;
    }

    public ValidationResult Validate(string value)
    {
        // HexNumber accepts bare hex digits in either case with no "0x" prefix. More than eight
        // significant digits overflows uint and fails the parse. A parse failure and an
        // out-of-range value give the same message.
        var isValid = uint.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var result) &&
                      result >= _minValue && result <= _maxValue;

        if (!isValid)
        {
            return new ValidationResult(string.Format(Resources.ValueRange,
                FormatHexWithSpaces(_minValue), FormatHexWithSpaces(_maxValue)));
        }

        return ValidationResult.Success;
    }

    /// <summary>
    /// Pads to eight uppercase digits and puts a space between each pair, so 0x1F gives "00 00 00
    /// 1F".
    /// </summary>
    private static string FormatHexWithSpaces(uint value)
    {
        var hex = $"{value:X8}";
        var sb = new StringBuilder();
        for (int i = 0; i < hex.Length; i += 2)
        {
            if (i > 0)
            {
                sb.Append(' ');
            }

            sb.Append(hex, i, 2);
        }
        return sb.ToString();
    }
}
