/*
 * Tests the name generator, the register address pool and device validation on variables added
 * directly to a fresh device's list, with the mode set through the read function.
 */
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.ProgrammableRelay;

namespace Jalmenex.InterfaceLora.Tests;

/// <summary>The naming, address and device-wide validation rules that the variable jobs rest on.</summary>
public class RuleTests {
	private readonly LoraDeviceModel _device = new Plugin().AddInterface().Device;

	private LoraVariableModel Add(string name, uint register, VariableType type = VariableType.VT_BOOL, VariableMode mode = VariableMode.Read) {
		var variable = new LoraVariableModel(name, register, _device) { Type = type };
		if (mode == VariableMode.Write) {
			// A read function of 0x00 makes the variable a write variable.
			variable.ReadFunction = Rs485ReadFunction.Rs485rf_0x00;
		}

		_device.Variables.Add(variable);
		return variable;
	}

	[Fact]
	public void Names_TakeTheSmallestFreeIndex_AndTheModePostfix() {
		var generator = new VariableNameGenerator();
		Add("Lora1_R", 100);
		Add("Lora3_W", 101);
		Add("Lora_R", 102);
		Add("Pump-1_R", 103);
		Add("Pump-12_W", 104);

		Assert.Equal("Lora2_W", generator.Generate(VariableMode.Write, _device));
		Assert.Equal("Pump-2_R", generator.AddNextFreeIndexToVariableName(_device, "Pump_R"));
		Assert.Equal("Tank-1", generator.AddNextFreeIndexToVariableName(_device, "Tank"));
		Assert.Equal("Temp_W", generator.ChangeVariableNameByMode(VariableMode.Write, "Temp_R"));
		Assert.Equal("Temp_R", generator.ChangeVariableNameByMode(VariableMode.Read, "Temp"));
		Assert.Equal("Pump2_W", generator.AddIndexToVariableName(2, "Pump_W"));
		Assert.Equal("Pump2", generator.AddIndexToVariableName(2, "Pump"));
	}

	[Fact]
	public void AddressPool_SkipsBothRegistersOfWideVariables_AndReservesReplicaRangesByMode() {
		var pool = new RegisterAddressPool();
		var source = Add("Source_R", 100, VariableType.VT_FLOAT);
		Add("Write_W", 102, mode: VariableMode.Write);
		Add("Read_R", 104);

		Assert.True(pool.TryGetFirstAvailableAddress(_device, out var free));
		Assert.Equal(103u, free);
		// Three read-mode copies two apart take 102, skip 104 held by Read_R, and go on to 106 and
		// 108. The write variable at 102 does not block them.
		Assert.True(pool.TryReserveAddressRange(_device, source, 3, 2, out var addresses));
		Assert.Equal(new[] { 102u, 106u, 108u }, addresses);
		Assert.False(pool.TryReserveAddressRange(_device, source, 4, 4, out _));
	}

	[Fact]
	public void DeviceValidation_FlagsOverlapsWithinAModeAndWideVariablesPastTheRange() {
		var wide = Add("Wide_R", 100, VariableType.VT_FLOAT);
		var overlapping = Add("Next_R", 101);
		Add("Write_W", 101, mode: VariableMode.Write);
		Add("Free_R", 110);
		var last = Add("Last_R", 115, VariableType.VT_FLOAT);

		var invalid = new ValidateDeviceVariablesService().Validate(_device).ToHashSet();

		Assert.Equal(new HashSet<Guid> { wide.VariableId, overlapping.VariableId, last.VariableId }, invalid);
	}
}
