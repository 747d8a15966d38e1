/*
 * Checks that a text consists only of uppercase hex digits and has exactly the number of
 * characters needed for a given bit width.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.InterfaceLora.Properties;
using System.Text.RegularExpressions;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;

internal sealed class HexValueValidator : IValidator<string>
{
    private readonly int _charactersCount;
    private readonly Regex _validCharactersRegex;

    public HexValueValidator(int maxBitCount)
    {
        // Four bits per hex digit, so 32 bits needs 8 characters, 64 needs 16 and 128 needs 32.
        _charactersCount = maxBitCount / 4;
        _validCharactersRegex = new Regex("^[0-9A-F]+$");
    }

    public ValidationResult Validate(string value)
    {
        // The regex needs at least one character, so null and empty both fail here with the
        // character message. Lowercase letters also fail.
        if (value is null || !_validCharactersRegex.IsMatch(value))
        {
            return new ValidationResult(string.Format(Resources.InvalidCharacterError, "0-9, A-F"));
        }

        if (value.Length != _charactersCount)
        {
            return new ValidationResult(string.Format(Resources.InputMustContainCertainCharactersCount, _charactersCount));
        }

        return ValidationResult.Success;
    }
}
