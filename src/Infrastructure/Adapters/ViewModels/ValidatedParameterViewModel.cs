/*
 * Wraps one editable text setting. The setter keeps whatever text was entered for display, runs
 * the validator on a preprocessed copy, and hands that copy to the commit callback only when it
 * passes. A failing value sets the warning flag and message and leaves the model unchanged.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;
using System.Text.RegularExpressions;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;

internal class ValidatedParameterViewModel : ObservableObject
{
    private string _displayedValue;
    private readonly IValidator<string> _validator;
    private readonly Action<string> _commitToModel;

    public string WarningMessage { get; private set; } = string.Empty;

    public ValidatedParameterViewModel(string initialValue, string parameterName, IValidator<string> validator,
        Action<string> commitToModel, Regex invalidInputPattern)
    {
        _displayedValue = initialValue;
        _validator = validator;
        _commitToModel = commitToModel;
        ParameterName = parameterName;
        InvalidInputPattern = invalidInputPattern;
    }

    public string ParameterName { get; }

    public string Value
    {
        get => _displayedValue;
        set
        {
            // The displayed text is stored before validation, so invalid input remains visible
            // while the model keeps its last valid value.
            _displayedValue = value;
            var preprocessedValue = Preprocess(value);
            var validationResult = _validator.Validate(preprocessedValue);

            if (validationResult.IsSuccessful)
            {
                _commitToModel(preprocessedValue);
                IsWarningVisible = false;
            }
            else
            {
                IsWarningVisible = true;
                // The message is updated only on failure. After a later success it keeps its old
                // text, but IsWarningVisible is false.
                WarningMessage = validationResult.Message;
                OnPropertyChanged(nameof(WarningMessage));
            }

            OnPropertyChanged(nameof(IsWarningVisible));
            OnPropertyChanged(nameof(Value));
        }
    }

    /// <summary>
    /// The owning view models read this flag to compute their HasError.
    /// </summary>
    public bool IsWarningVisible { get; internal set; }

    public Regex InvalidInputPattern { get; init; }

    protected virtual string Preprocess(string value) => value;
}
