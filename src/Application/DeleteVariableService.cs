/*
 * Removes a device variable by id through the host's variable collection controller and marks the
 * device modified only when that removal succeeds.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.General;
using Jalmenex.InterfaceLora.Domain;

namespace Jalmenex.InterfaceLora.Application;

internal sealed class DeleteVariableService {
	private readonly IModuleInterfaceHost _moduleInterfaceHost;
	private readonly LoraDeviceModel _deviceModel;

	public DeleteVariableService(LoraDeviceModel deviceModel, IModuleInterfaceHost moduleInterfaceHost) {
		_deviceModel = deviceModel;
		_moduleInterfaceHost = moduleInterfaceHost;
	}

	public Result DeleteByVariableId(Guid variableId) {
		IVariableCollectionController moduleController = _moduleInterfaceHost.GetVariableCollectionController();
		// The variable is looked up on the device model first, so an unknown id throws
		// InvalidOperationException before the controller is asked to remove anything.
		IModbusDeviceVariable variable = _deviceModel.GetDeviceVariables()
													  .FirstOrDefault(item => item.VariableId == variableId)
										 ?? throw new InvalidOperationException();

		if (moduleController.RemoveVariable(variable).IsSuccess) {
			_deviceModel.IsModified = true;
			return Result.Success();
		}

		return Result.Failure();
	}
}
