/*
 * Creates a new read-mode variable on a LoRa device and returns a read-only VariableData copy of
 * it for the view. It takes the lowest free register address from the pool, gets a name from the
 * name generator and hands the model to the host's variable collection controller. When no address
 * is free, the user is shown a message and a failure is returned with nothing created.
 */
using System.Windows.Forms;
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.General;
using Jalmenex.InterfaceLora.Application.BoundaryObjects;
using Jalmenex.InterfaceLora.Domain;

namespace Jalmenex.InterfaceLora.Application;

internal sealed class AddNewVariableService {
	private readonly LoraDeviceModel _device;
	private readonly RegisterAddressPool _registerAddressPool;
	private readonly VariableNameGenerator _variableNameGenerator;
	private readonly IModuleInterfaceHost _moduleInterfaceHost;

	public AddNewVariableService(
		LoraDeviceModel device,
		RegisterAddressPool registerAddressPool,
		VariableNameGenerator variableNameGenerator,
		IModuleInterfaceHost moduleInterfaceHost) {
		_registerAddressPool = registerAddressPool;
		_moduleInterfaceHost = moduleInterfaceHost;
		_device = device;
		_variableNameGenerator = variableNameGenerator;
	}

	public Result<VariableData> Create() {
		// Nothing is built or registered until an address is secured, so an exhausted pool leaves
		// the device untouched.
		if (!_registerAddressPool.TryGetFirstAvailableAddress(_device, out uint address)) {
			_moduleInterfaceHost.ShowMessage(Jalmenex.ExternalInterfaces.Properties.Resources.AddressRangeExhaused, MessageBoxButtons.OK, JalmenexSystemImages.Exclamation);
			return Result<VariableData>.Failure();
		}

		LoraVariableModel variable = new(
			_variableNameGenerator.Generate(VariableMode.Read, _device),
			address,
			_device);
		_moduleInterfaceHost.GetVariableCollectionController()
							 .AddVariableDescriptorFromModel(_device, variable);

		// Reached only on the success path; the exhausted-address branch returns earlier and
		// leaves the flag as it was.
		_device.IsModified = true;

		return Result<VariableData>.Success(CreateVariableData(variable));
	}

	private static VariableData CreateVariableData(LoraVariableModel variable) {
		return new VariableData(
			variable.VariableId,
			variable.Name,
			variable.Type,
			variable.GetRegisterNumber(),
			variable.Comment);
	}
}
