/*
 * Checks that a text parses as an unsigned decimal integer within bounds. The upper bound can be
 * changed after construction.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.InterfaceLora.Properties;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;

internal sealed class UintValueValidator : IValidator<string>
{
    private readonly uint _minValue;
    /// <summary>
    /// Not readonly, because ChangeMaxValue replaces it. Later Validate calls use the new bound,
    /// while the minimum stays fixed.
    /// </summary>
    private uint _maxValue;

    public UintValueValidator(uint minValue = 0, uint maxValue = uint.MaxValue)
    {
        _minValue = minValue;
        _maxValue = maxValue;
    }

    public ValidationResult Validate(string value)
    {
        // The default parse uses the current culture and allows surrounding whitespace. Text such
        // as "-5" or a value above uint.MaxValue fails the parse, which gives the same range
        // message.
        var isValid = uint.TryParse(value, out var result) && result >= _minValue && result <= _maxValue;
        if (!isValid)
        {
            return new ValidationResult(string.Format(Resources.ValueRange, _minValue, _maxValue));
        }

        return ValidationResult.Success;
    }

    public void ChangeMaxValue(uint maxValue)
    {
        _maxValue = maxValue;
    }
}
