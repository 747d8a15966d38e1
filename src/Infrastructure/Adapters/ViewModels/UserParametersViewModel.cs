/*
 * Binds a LoRa device's polling time, timeout and try count to validated text fields that write
 * parsed numbers back to the device model. It also exposes a command that changes the
 * start-data-transmission variable through a service. The displayed name of that variable is read
 * from the model on each access, so it is refreshed by raising its change after the command runs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Jalmenex.InterfaceLora.Application;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;
using Jalmenex.InterfaceLora.Properties;
using System.Text.RegularExpressions;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;

internal sealed class UserParametersViewModel : ObservableObject, INodeContainerContentPresenter
{
    private readonly LoraDeviceModel _deviceModel;
    private readonly ChangeVariableService _changeVariableService;

    public UserParametersViewModel(LoraDeviceModel device, ChangeVariableService changeVariableService,
        IValidator<string> uintValidator, IValidator<string> byteValidator)
    {
        _deviceModel = device;
        _changeVariableService = changeVariableService;
        var notMatchRegex = new Regex(@"[^0-9]+");

        Description = new ParametersDescriptionViewModel
        {
            ParametersType = Resources.UserParameters
        };

        // PollingTime and Timeout share one validator instance. Each commit calls uint.Parse, so
        // it depends on the validator rejecting text that does not parse as uint.
        PollingTime = new ValidatedParameterViewModel(device.PollingTime.ToString(), Resources.PollingTime,
            uintValidator, value => { device.PollingTime = uint.Parse(value); }, notMatchRegex);

        Timeout = new ValidatedParameterViewModel(device.Timeout.ToString(), Resources.Timeout, uintValidator,
            value => { device.Timeout = uint.Parse(value); }, notMatchRegex);

        // The try count uses its own validator, but the value is still stored with uint.Parse.
        TryCount = new ValidatedParameterViewModel(device.Attempts.ToString(), Resources.TryCount, byteValidator,
            value => { device.Attempts = uint.Parse(value); }, notMatchRegex);

        ChangeVariableCommand = new RelayCommand(ChangeVariable);
    }

    public ParametersDescriptionViewModel Description { get; }

    public ValidatedParameterViewModel PollingTime { get; }

    public ValidatedParameterViewModel Timeout { get; }

    public ValidatedParameterViewModel TryCount { get; }

    public RelayCommand ChangeVariableCommand { get; }

    /// <summary>
    /// The name is derived from the model, so its change must be raised after the service has
    /// replaced the variable.
    /// </summary>
    private void ChangeVariable()
    {
        _changeVariableService.ChangeStartDataTransmissionVariable();
        OnPropertyChanged(nameof(StartDataTransmissionVariableName));
    }

    /// <summary>
    /// When no variable is set, a fixed resource text is shown instead of a name.
    /// </summary>
    public string StartDataTransmissionVariableName => _deviceModel.StartDataTransmissionVariable is not null
        ? _deviceModel.StartDataTransmissionVariable.NameVariable
        : Resources.NotSelectedVariableName;

    public bool HasError => PollingTime.IsWarningVisible || Timeout.IsWarningVisible || TryCount.IsWarningVisible;

    /// <summary>
    /// Each Value assignment validates the text and commits it back to the device when it passes.
    /// </summary>
    public void UpdateByModel()
    {
        PollingTime.Value = _deviceModel.PollingTime.ToString();
        Timeout.Value = _deviceModel.Timeout.ToString();
        TryCount.Value = _deviceModel.Attempts.ToString();
        OnPropertyChanged(nameof(PollingTime.Value));
        OnPropertyChanged(nameof(Timeout.Value));
        OnPropertyChanged(nameof(TryCount.Value));
    }
}
