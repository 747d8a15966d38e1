/*
 * Checks that a text is an unsigned decimal integer within ushort bounds, by default 0 through
 * 65535.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.InterfaceLora.Properties;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;

internal sealed class UshortValueValidator : IValidator<string>
{
    private readonly ushort _minValue;
    private readonly ushort _maxValue;

    public UshortValueValidator(ushort minValue = ushort.MinValue, ushort maxValue = ushort.MaxValue)
    {
        _minValue = minValue;
        _maxValue = maxValue;
    }

    public ValidationResult Validate(string value)
    {
        // Parsing into uint lets "70000" parse and then fail the range check. Any failure gives
        // the same range message.
        var isValid = uint.TryParse(value, out var result) && result >= _minValue && result <= _maxValue;
        if (!isValid)
        {
            return new ValidationResult(string.Format(Resources.ValueRange, _minValue, _maxValue));
        }

        return ValidationResult.Success;
    }
}
