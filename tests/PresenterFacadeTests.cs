/*
 * Tests the presenter facade that the host's Modbus table calls for a LoRa device: creating and
 * duplicating variables, switching read and write functions, validating register entries, and
 * finding free addresses in the range 100 to 115. xUnit builds a new class instance for each test,
 * so every test starts from a fresh plugin and device.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Infrastructure.Adapters;
using Jalmenex.InterfaceLora.Properties;
using Jalmenex.ProgrammableRelay;
using HostResources = Jalmenex.ExternalInterfaces.Properties.Resources;

namespace Jalmenex.InterfaceLora.Tests;

public class PresenterFacadeTests {
	private readonly Plugin _plugin = new();
	private readonly LoraDeviceModel _device;
	private readonly LoraDevicePresenterFacade _facade;

	public PresenterFacadeTests() {
		_device = _plugin.AddInterface().Device;
		_facade = new LoraDevicePresenterFacade(_device);
	}

	[Fact]
	public void ModbusTable_CreatesAndDuplicatesVariables_AndFunctionsSwitchTheMode() {
		var created = _facade.CreateVariable("Flow", VariableType.VT_FLOAT).Value;
		// Only this variable is added to the host; as a float it takes registers 100 and 101.
		_plugin.Host.AddVariableDescriptorFromModel(_device, created);
		// An empty name gives a variable with no name. It is not added to the host, and the
		// duplicate below is still given 102.
		var empty = _facade.CreateVariable(string.Empty, VariableType.VT_BOOL).Value;
		// A duplicate keeps the type, takes the next free register, and gets a new id and the name
		// with -1 before the mode postfix.
		var duplicate = _facade.DuplicateVariable(created).Value;

		Assert.Equal(("Lora1_R", 100u, VariableType.VT_FLOAT, 2), (created.Name, created.Register, created.Type, created.GetRegisterCount()));
		Assert.Equal((null, 102u), (empty.Name, empty.Register));
		Assert.Equal(("Lora1-1_R", 102u, VariableType.VT_FLOAT), (duplicate.Name, duplicate.Register, duplicate.Type));
		Assert.NotEqual(created.VariableId, duplicate.VariableId);

		// Write function 0x06 makes a write variable: the name ends in _W and the read function
		// becomes 0x00. Setting no write function turns it back into a read variable ending in _R.
		_facade.HandleWriteFunctionChanged(created.VariableId, Rs485WriteFunction.PresetSingleRegister);
		Assert.Equal(("Lora1_W", Rs485ReadFunction.Rs485rf_0x00, VariableMode.Write),
			(created.Name, created.ReadFunction, ((LoraVariableModel)created).Mode));
		_facade.HandleWriteFunctionChanged(created.VariableId, Rs485WriteFunction.Rs485wfNone);
		Assert.Equal(("Lora1_R", Rs485WriteFunction.Rs485wfNone, VariableMode.Read),
			(created.Name, created.WriteFunction, ((LoraVariableModel)created).Mode));
		// The read function alone also sets the mode: 0x00 means write, 0x03 means read.
		_facade.HandleReadFunctionChanged(created.VariableId, Rs485ReadFunction.Rs485rf_0x00);
		Assert.Equal(VariableMode.Write, ((LoraVariableModel)created).Mode);
		_facade.HandleReadFunctionChanged(created.VariableId, Rs485ReadFunction.Rs485rf_0x03);
		Assert.Equal(("Lora1_R", VariableMode.Read), (created.Name, ((LoraVariableModel)created).Mode));
		// An id the device does not hold throws InvalidOperationException.
		Assert.Throws<InvalidOperationException>(() => _facade.HandleReadFunctionChanged(Guid.NewGuid(), Rs485ReadFunction.Rs485rf_0x03));
	}

	[Fact]
	public void ModbusTable_ValidatesRegisterRangeAndOverlap() {
		var wide = _plugin.AddVariable(_device, VariableType.VT_FLOAT);
		var next = _plugin.AddVariable(_device);
		next.Register = 101;

		Assert.Equal(string.Format(Resources.ValueRange, 100, 114),
			_facade.ValidateParameter(wide, "115", ModbusVariableValidatingParameter.Register).Message);
		Assert.False(_facade.ValidateParameter(wide, "x", ModbusVariableValidatingParameter.Register).IsSuccessful);
		Assert.True(_facade.ValidateParameter(wide, "114", ModbusVariableValidatingParameter.Register).IsSuccessful);
		Assert.Equal(Resources.RegisterAddressIntersection,
			_facade.ValidateParameter(next, null, ModbusVariableValidatingParameter.Address).Message);

		// Once it is a write variable, next no longer clashes with the read-mode float.
		_facade.HandleWriteFunctionChanged(next.VariableId, Rs485WriteFunction.PresetSingleRegister);
		Assert.True(_facade.ValidateParameter(next, null, ModbusVariableValidatingParameter.Address).IsSuccessful);
	}

	[Fact]
	public void ModbusTable_NextFreeAddress_RunsOutWithTheRange() {
		Assert.True(_facade.TryGetNextFreeAddress(out var first));
		Assert.Equal(100u, first);
		for (int i = 0; i < 16; i++) {
			_plugin.AddVariable(_device);
		}

		Assert.False(_facade.TryGetNextFreeAddress(out _));
		Assert.Equal(HostResources.AddressRangeExhaused, _facade.CreateVariable("Flow", VariableType.VT_INT).Errors.Single());
		Assert.Equal(HostResources.AddressRangeExhaused, _facade.DuplicateVariable(_device.Variables[0]).Errors.Single());
		Assert.Equal(115u, _facade.CreateVariable(string.Empty, VariableType.VT_INT).Value.Register);
	}
}
