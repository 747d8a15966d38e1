/*
 * Adds a value separator and a group size to a validated parameter. It removes the separator
 * before validation, so grouped text such as "01 23" is checked and committed as "0123".
 */
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;
using System.Text.RegularExpressions;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;

internal class ValidatedFormattingParameterViewModel : ValidatedParameterViewModel
{
    public string ValueSeparator { get; init; } = " ";

    public int ValueGroupSize { get; init; } = 2;

    public ValidatedFormattingParameterViewModel(string initialValue, string parameterName,
        IValidator<string> validator,
        Action<string> commitToModel,
        Regex invalidInputPattern)
        : base(initialValue, parameterName, validator, commitToModel, invalidInputPattern)
    {
    }

    /// <summary>
    /// Only the separator is removed. The displayed value keeps its spacing.
    /// </summary>
    protected override string Preprocess(string value)
    {
        return value.Replace(ValueSeparator, "");
    }
}
