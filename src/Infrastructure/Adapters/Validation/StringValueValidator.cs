/*
 * Rejects null or empty text with the empty-name message. Whitespace-only text passes.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.InterfaceLora.Properties;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;

internal sealed class StringValueValidator : IValidator<string>
{
    public ValidationResult Validate(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            return ValidationResult.Success;
        }

        return new ValidationResult(Resources.VariableNameCannotBeEmpty);
    }
}
