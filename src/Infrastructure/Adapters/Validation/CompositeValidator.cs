/*
 * Chains several string or other validators into one, checking them in the order they were passed
 * and stopping at the first failure.
 */
using Jalmenex.ExternalInterfaces;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;

internal sealed class CompositeValidator<T> : IValidator<T>
{
    /// <summary>
    /// Filled once from the constructor's params array. An empty list makes every value pass.
    /// </summary>
    private readonly List<IValidator<T>> _validators;

    public CompositeValidator(params IValidator<T>[] validators)
    {
        _validators = new List<IValidator<T>>();
        _validators.AddRange(validators);
    }

    public ValidationResult Validate(T value)
    {
        foreach (var validator in _validators)
        {
            var validationResult = validator.Validate(value);
            // Short-circuits, so later validators never run and only the first failure message
            // reaches the caller.
            if (!validationResult.IsSuccessful)
            {
                return validationResult;
            }
        }

        return ValidationResult.Success;
    }
}
