/*
 * Lets the user pick, through the host's variable picker, which boolean variable starts data
 * transmission on the LoRa device, and stores that choice on the device model.
 */
using DomainTemplates;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.General;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Domain.Events;
using Jalmenex.ProgrammableRelay;

namespace Jalmenex.InterfaceLora.Application;

internal sealed class ChangeVariableService {
	private readonly LoraDeviceModel _device;
	private readonly IModuleInterfaceHost _moduleInterfaceHost;

	public ChangeVariableService(LoraDeviceModel device, IModuleInterfaceHost moduleInterfaceHost) {
		_device = device;
		_moduleInterfaceHost = moduleInterfaceHost;
	}

	/// <summary>
	/// The picker is limited to bool variables, and the current choice is passed in as the initial
	/// selection.
	/// </summary>
	public Result ChangeStartDataTransmissionVariable() {
		IVariableDescriptor? currentVariableDescriptor = _device.StartDataTransmissionVariable;
		IVariableDescriptor? variableDescriptor = _moduleInterfaceHost.SelectVariableDescriptor(new[] { VariableType.VT_BOOL }, currentVariableDescriptor);
		// Raised before the result is checked, so listeners hear that variables may have changed
		// even when the picker closes without a choice.
		DomainEvents.Raise(new DeviceVariablesChangedByOutsideEvent());

		// A null pick leaves the device's current start variable as it was.
		if (variableDescriptor is null) {
			return Result.Failure();
		}

		_device.StartDataTransmissionVariable = variableDescriptor;

		return Result.Success();
	}
}
