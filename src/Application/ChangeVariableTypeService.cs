/*
 * Changes the data type of a device variable only after the host's variable collection controller
 * confirms the change is allowed. A refusal returns a failure carrying the
 * ShouldDeleteVariableReferences resource text and leaves the type untouched.
 */
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.General;
using Jalmenex.InterfaceLora.Application.Commands;
using Jalmenex.InterfaceLora.Properties;

namespace Jalmenex.InterfaceLora.Application;

internal sealed class ChangeVariableTypeService {
	private readonly IModuleInterfaceHost _moduleInterfaceHost;
	private readonly IModbusDevice _deviceModel;

	public ChangeVariableTypeService(IModbusDevice deviceModel, IModuleInterfaceHost moduleInterfaceHost) {
		_moduleInterfaceHost = moduleInterfaceHost;
		_deviceModel = deviceModel;
	}

	public Result ChangeType(ChangeVariableTypeCommand command) {
		// Throws InvalidOperationException when no variable has the command's id.
		IModbusDeviceVariable variable = _deviceModel.GetDeviceVariables()
													  .FirstOrDefault(item => item.VariableId == command.VariableId)
										 ?? throw new InvalidOperationException();

		if (!_moduleInterfaceHost.GetVariableCollectionController().CanChangeTypeVariable(command.VariableId, command.NewType)) {
			return Result.Failure(Resources.ShouldDeleteVariableReferences);
		}

		variable.Type = command.NewType;

		return Result.Success();
	}
}
