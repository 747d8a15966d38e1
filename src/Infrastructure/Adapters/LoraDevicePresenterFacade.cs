/*
 * Adapts one LoRa device model to the shared Modbus presenter interface by routing each request to
 * a small service or validator. The constructor builds every collaborator once around the same
 * device model, so creation, duplication, mode changes and validation all read and change that one
 * model. Variable creation, duplication and the free-address query also share one register address
 * pool, and creation, duplication and mode changes share one name generator. Changes to a
 * variable's RS-485 read or write function are turned into a mode-change command here rather than
 * by the caller.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.General;
using Jalmenex.InterfaceLora.Application;
using Jalmenex.InterfaceLora.Application.Commands;
using Jalmenex.InterfaceLora.Application.ExternalServices;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Domain.Validation;
using Jalmenex.ProgrammableRelay;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters;

public sealed class LoraDevicePresenterFacade : IModbusDevicePresenterFacade
{
    private readonly LoraDeviceModel _deviceModel;
    private readonly RegisterAddressPool _registerAddressPool;
    private readonly RegisterRangeValidator _registerRangeValidator;
    private readonly RegisterIntersectionValidator _registerIntersectionValidator;
    private readonly CreateVariableService _createVariableService;
    private readonly DuplicateVariableService _duplicateVariableService;
    private readonly ChangeVariableModeService _changeVariableModeService;

    /// <summary>
    /// Accepts only a LoraDeviceModel and throws ArgumentException for any other device, including
    /// null. Every service below is then bound to that model.
    /// </summary>
    public LoraDevicePresenterFacade(IModbusDevice device)
    {
        _deviceModel = device as LoraDeviceModel
                       ?? throw new ArgumentException(nameof(device));
        // One pool and one name generator are shared, so a duplicate and a new variable draw their
        // register addresses and names from the same source, and TryGetNextFreeAddress sees the
        // same pool.
        _registerAddressPool = new RegisterAddressPool();
        var nameGenerator = new VariableNameGenerator();
        _registerRangeValidator = new RegisterRangeValidator(_deviceModel);
        _registerIntersectionValidator = new RegisterIntersectionValidator();
        _createVariableService = new CreateVariableService(_deviceModel, _registerAddressPool, nameGenerator);
        _duplicateVariableService = new DuplicateVariableService(_deviceModel, _registerAddressPool, nameGenerator);
        _changeVariableModeService = new ChangeVariableModeService(_deviceModel, nameGenerator);
    }

    /// <summary>
    /// Only whether name is null or empty matters: empty picks CreateEmpty, anything else picks
    /// Create. The text itself is not passed on.
    /// </summary>
    public Result<IModbusDeviceVariable> CreateVariable(string name, VariableType type)
        => string.IsNullOrEmpty(name)
            ? _createVariableService.CreateEmpty(type)
            : _createVariableService.Create(type);

    public Result<IModbusDeviceVariable> DuplicateVariable(IModbusDeviceVariable originalVariable)
        => _duplicateVariableService.DuplicateVariable(originalVariable);

    public void HandleReadFunctionChanged(Guid variableId, Rs485ReadFunction readFunction)
    {
        // No read function (0x00) makes a write variable; any other read function a read variable.
        var variableMode = readFunction == Rs485ReadFunction.Rs485rf_0x00
            ? VariableMode.Write
            : VariableMode.Read;

        var command = new ChangeVariableModeCommand(variableId, variableMode);
        _changeVariableModeService.Change(command);
    }

    public void HandleWriteFunctionChanged(Guid variableId, Rs485WriteFunction writeFunction)
    {
        // No write function makes a read variable; any other write function a write variable.
        var variableMode = writeFunction == Rs485WriteFunction.Rs485wfNone
            ? VariableMode.Read
            : VariableMode.Write;

        var command = new ChangeVariableModeCommand(variableId, variableMode);
        _changeVariableModeService.Change(command);
    }

    /// <summary>
    /// The variable must be a LoraVariableModel, otherwise InvalidOperationException is thrown
    /// before any parameter is checked.
    /// </summary>
    public ValidationResult ValidateParameter(IModbusDeviceVariable variable, object value,
        ModbusVariableValidatingParameter parameter)
    {
        var loraVariable = variable as LoraVariableModel
                           ?? throw new InvalidOperationException();
        // Register checks the raw value against the device's range rules, and Address checks the
        // variable against the other variables of the whole device. Any other parameter throws
        // ArgumentOutOfRangeException.
        return parameter switch
        {
            ModbusVariableValidatingParameter.Register => _registerRangeValidator.Validate(value, loraVariable),
            ModbusVariableValidatingParameter.Address => _registerIntersectionValidator.IsValid(loraVariable, _deviceModel),
            _ => throw new ArgumentOutOfRangeException(nameof(parameter), parameter, null)
        };
    }

    /// <summary>
    /// Asks the shared pool for the first address not yet taken on this device. When it returns
    /// false, register holds whatever the pool wrote.
    /// </summary>
    public bool TryGetNextFreeAddress(out uint register)
        => _registerAddressPool.TryGetFirstAvailableAddress(_deviceModel, out register);
}
