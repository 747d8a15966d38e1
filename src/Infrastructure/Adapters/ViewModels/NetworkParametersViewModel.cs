/*
 * Binds a LoRa interface's network settings to a view. Plain settings pass straight through to the
 * model's NetworkParameters. The text settings (timeout, device address, session keys, identifiers
 * and encrypting key) are each wrapped in a validated parameter view model that writes a value
 * back to the model only when it passes its injected validator. HasError counts only the fields
 * that belong to the selected activation mode, plus the timeout. UpdateByModel pushes model values
 * back into the wrapped fields after the model has been changed elsewhere.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;
using Jalmenex.InterfaceLora.Properties;
using System.Text.RegularExpressions;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;

internal sealed class NetworkParametersViewModel : ObservableObject, INodeContainerContentPresenter
{
    private readonly InterfaceLoraModel _interfaceModel;

    public NetworkParametersViewModel(InterfaceLoraModel interfaceModel,
        IValidator<string> hex32BitValueValidator,
        IValidator<string> timeoutValidator,
        IValidator<string> hex64BitValueValidator, IValidator<string> hex128BitValueValidator)
    {
        // Both patterns are handed to the fields as their InvalidInputPattern. The second
        // pattern's character class also lists comma and space, so the space separator in grouped
        // hex text is not matched.
        var notNumberMatchRegex = new Regex(@"[^0-9]+");
        var notMatchRegex = new Regex(@"[^0-9, A-F, a-f]+");
        _interfaceModel = interfaceModel;

        // The commit calls ushort.Parse, so it relies on timeoutValidator accepting only numbers
        // that fit a ushort. The fields below commit the separator-stripped hex text unchanged.
        Timeout = new ValidatedParameterViewModel(interfaceModel.NetworkParameters.Timeout.ToString(),
            Resources.SendingDelay, timeoutValidator,
            value => { _interfaceModel.NetworkParameters.Timeout = ushort.Parse(value); }, notNumberMatchRegex);

        DeviceAddress = new ValidatedFormattingParameterViewModel(interfaceModel.NetworkParameters.DeviceAddress,
            Resources.DevAddrDescription, hex32BitValueValidator, value =>
            {
                _interfaceModel.NetworkParameters.DeviceAddress = value;
            }, notMatchRegex);

        NetworkSessionKey = new ValidatedFormattingParameterViewModel(interfaceModel.NetworkParameters.NetworkSessionKey,
            Resources.NwkSKeyDescription, hex128BitValueValidator, value =>
            {
                _interfaceModel.NetworkParameters.NetworkSessionKey = value;
            }, notMatchRegex);

        ApplicationSessionKey = new ValidatedFormattingParameterViewModel(
            interfaceModel.NetworkParameters.ApplicationSessionKey, Resources.AppSKeyDescription,
            hex128BitValueValidator, value =>
            {
                _interfaceModel.NetworkParameters.ApplicationSessionKey = value;
            }, notMatchRegex);

        ApplicationId = new ValidatedFormattingParameterViewModel(interfaceModel.NetworkParameters.ApplicationId,
            Resources.AppEUIDescription, hex64BitValueValidator, value =>
            {
                _interfaceModel.NetworkParameters.ApplicationId = value;
            }, notMatchRegex);

        DeviceId = new ValidatedFormattingParameterViewModel(interfaceModel.NetworkParameters.DeviceId,
            Resources.DevEUIDescription, hex64BitValueValidator,
            value => { _interfaceModel.NetworkParameters.DeviceId = value; }, notMatchRegex);

        EncryptingKey = new ValidatedFormattingParameterViewModel(interfaceModel.NetworkParameters.EncryptingKey,
            Resources.AppKeyDescription, hex128BitValueValidator, value =>
            {
                _interfaceModel.NetworkParameters.EncryptingKey = value;
            }, notMatchRegex);
    }

    public bool IsAbpActivationModeSelected => _interfaceModel.NetworkParameters.ActivationType == ActivationType.ABP;

    public bool IsOtaaActivationModeSelected => _interfaceModel.NetworkParameters.ActivationType == ActivationType.OTAA;

    public ActivationType ActivationType
    {
        get => _interfaceModel.NetworkParameters.ActivationType;
        set
        {
            // Skipping an unchanged value avoids raising the two mode flags needlessly. When the
            // value does change, both flags are raised because they are derived from this one
            // setting.
            if (_interfaceModel.NetworkParameters.ActivationType == value)
            {
                return;
            }

            _interfaceModel.NetworkParameters.ActivationType = value;
            OnPropertyChanged(nameof(IsAbpActivationModeSelected));
            OnPropertyChanged(nameof(IsOtaaActivationModeSelected));
        }
    }

    public bool IsAdaptiveModeEnabled
    {
        get => _interfaceModel.NetworkParameters.AdaptiveMode;
        set => _interfaceModel.NetworkParameters.AdaptiveMode = value;
    }

    public RegionIdentifier Region
    {
        get => _interfaceModel.NetworkParameters.Region;
        set => _interfaceModel.NetworkParameters.Region = value;
    }

    public SpreadingFactor DataRate
    {
        get => _interfaceModel.NetworkParameters.DataRate;
        set => _interfaceModel.NetworkParameters.DataRate = value;
    }

    public bool ShouldNotifyOnPowerFail
    {
        get => _interfaceModel.NetworkParameters.NotifyOnPowerFail;
        set => _interfaceModel.NetworkParameters.NotifyOnPowerFail = value;
    }

    public bool CanEditNotifyOnPowerFail => _interfaceModel.CanChangeNotifyOnPowerFail;

    public ValidatedParameterViewModel Timeout { get; }

    public ValidatedFormattingParameterViewModel DeviceAddress { get; }

    public ValidatedFormattingParameterViewModel NetworkSessionKey { get; }

    public ValidatedFormattingParameterViewModel ApplicationSessionKey { get; }

    public ValidatedFormattingParameterViewModel ApplicationId { get; }

    public ValidatedFormattingParameterViewModel DeviceId { get; }

    public ValidatedFormattingParameterViewModel EncryptingKey { get; }

    /// <summary>
    /// With ABP selected, only the address and the two session keys count. With any other
    /// activation type, only the application id, device id and encrypting key count. A warning on a
    /// field of the unselected mode never sets HasError, while the timeout always counts.
    /// </summary>
    public bool HasError => (IsAbpActivationModeSelected
            ?
            DeviceAddress.IsWarningVisible ||
            NetworkSessionKey.IsWarningVisible ||
            ApplicationSessionKey.IsWarningVisible
            :
            ApplicationId.IsWarningVisible || DeviceId.IsWarningVisible || EncryptingKey.IsWarningVisible)
        || Timeout.IsWarningVisible;

    /// <summary>
    /// Raising the plain properties is enough for them because their getters read the model.
    /// Assigning each Value re-runs its validator, commits the value back to the model when valid,
    /// and updates the warning state.
    /// </summary>
    public void UpdateByModel()
    {
        OnPropertyChanged(nameof(ActivationType));
        OnPropertyChanged(nameof(IsAbpActivationModeSelected));
        OnPropertyChanged(nameof(IsOtaaActivationModeSelected));
        OnPropertyChanged(nameof(Region));
        OnPropertyChanged(nameof(DataRate));
        OnPropertyChanged(nameof(IsAdaptiveModeEnabled));
        OnPropertyChanged(nameof(ShouldNotifyOnPowerFail));
        Timeout.Value = _interfaceModel.NetworkParameters.Timeout.ToString();
        // nameof(Timeout.Value) is just "Value", raised on this view model; each field raises its
        // own Value change when assigned.
        OnPropertyChanged(nameof(Timeout.Value));
        DeviceAddress.Value = _interfaceModel.NetworkParameters.DeviceAddress;
        OnPropertyChanged(nameof(DeviceAddress.Value));
        NetworkSessionKey.Value = _interfaceModel.NetworkParameters.NetworkSessionKey;
        OnPropertyChanged(nameof(NetworkSessionKey.Value));
        ApplicationSessionKey.Value = _interfaceModel.NetworkParameters.ApplicationSessionKey;
        OnPropertyChanged(nameof(ApplicationSessionKey.Value));
        ApplicationId.Value = _interfaceModel.NetworkParameters.ApplicationId;
        OnPropertyChanged(nameof(ApplicationId.Value));
        DeviceId.Value = _interfaceModel.NetworkParameters.DeviceId;
        OnPropertyChanged(nameof(DeviceId.Value));
        EncryptingKey.Value = _interfaceModel.NetworkParameters.EncryptingKey;
        OnPropertyChanged(nameof(EncryptingKey.Value));
    }
}
