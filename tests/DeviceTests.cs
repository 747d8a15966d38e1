/*
 * Exercises a LoRa device model from three sides: the user-parameter editor that DeviceEditor
 * wires, the device info the relay build reads, and the container behind project-variable
 * references. Each test builds a Plugin, adds interfaces through its module, and registers project
 * variables with the host, which also answers variable picks and keeps the references.
 */
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Properties;
using Jalmenex.ProgrammableRelay;
using Jalmenex.ProgrammableRelay.Interfaces;
using Jalmenex.ProgrammableRelay.LowLevelStructures.MasterModbusStructures;
using Jalmenex.ProgrammableRelay.ModbusDefinitions;
using Stubs;

namespace Jalmenex.InterfaceLora.Tests;

public class DeviceTests {
	[Fact]
	public void UserParameters_CommitValidValues_AndPickTheStartVariableThroughTheHost() {
		var plugin = new Plugin();
		var (_, device) = plugin.AddInterface();
		var user = new DeviceEditor(device, plugin.Host).UserParameters;
		var start = plugin.Host.AddProjectVariable("Start", VariableType.VT_BOOL);

		// 250 and 30 are committed to the model. 256 is one past byte.MaxValue, the top of one of
		// the ranges DeviceEditor gives, and is refused, so Attempts keeps its default of 2 and
		// HasError turns true.
		user.PollingTime.Value = "250";
		user.TryCount.Value = "256";
		user.Timeout.Value = "30";
		Assert.Equal(Resources.NotSelectedVariableName, user.StartDataTransmissionVariableName);
		// One pick is queued, so the first run selects Start. The second runs with nothing queued,
		// and the asserts expect the selection and its single reference to stay as they were.
		plugin.Host.QueuePick(start);
		user.ChangeVariableCommand.Execute(null);
		user.ChangeVariableCommand.Execute(null);

		Assert.Equal(250u, device.PollingTime);
		Assert.Equal(30u, device.Timeout);
		Assert.Equal(2u, device.Attempts);
		Assert.True(user.HasError);
		Assert.Equal("Start", user.StartDataTransmissionVariableName);
		Assert.Same(start, device.StartDataTransmissionVariable);
		// Picking registers exactly one reference on Start, and it points back at this device.
		Assert.True(Assert.Single(start.GetReferences()).EqualsTarget(device));

		var raised = new List<string>();
		user.PollingTime.PropertyChanged += (_, e) => raised.Add(e.PropertyName);
		device.PollingTime = 500;
		// UpdateByModel copies the model's new value into the editor text and raises
		// PropertyChanged for Value.
		user.UpdateByModel();
		Assert.Equal("500", user.PollingTime.Value);
		Assert.Contains(nameof(user.PollingTime.Value), raised);
	}

	[Fact]
	public void RelayBuild_ReadsInterfaceDeviceVariablesAndThePollingEnableVariable() {
		var plugin = new Plugin();
		// The first interface fills slot 0, so the one under test sits in slot 1.
		plugin.AddInterface();
		var (model, device) = plugin.AddInterface();
		var shortVariable = plugin.AddVariable(device, VariableType.VT_INT);
		var intVariable = plugin.AddVariable(device, VariableType.VT_INT);
		// A VT_INT left at one register is reported below as VT_SHORT, while this one spans 101
		// and 102 and stays VT_INT.
		intVariable.SetRegisterCount(2);
		new Infrastructure.Adapters.LoraDevicePresenterFacade(device)
			.HandleWriteFunctionChanged(intVariable.VariableId, Rs485WriteFunction.PresetSingleRegister);
		// Maps project-variable ids to the real variables that GetEnablePollingRealVariable looks
		// up.
		var builder = new BuilderFacadeStandIn();

		Assert.Equal(ModbusMode.Master, model.ModbusMode);
		Assert.Equal(InterfaceType.Additional, model.InterfaceType);
		var info = Assert.Single(model.GetDeviceInfos());
		Assert.Same(model, info.GetInterfaceModel());
		Assert.Equal(Resources.InterfaceType, info.Name);
		Assert.Equal(1, info.GetSlotNumber());
		Assert.Equal(5u, info.Address);
		Assert.Equal(Rs485Protocol.Rs485PrMaster, info.GetProtocol());
		Assert.Equal(InterfaceType.It485Lora, info.GetInterfaceType());
		Assert.Equal(Rs485Mode.ModeRtu, info.Mode);
		Assert.Equal(info.UniqueId.ToString(), info.GetGroupName());
		// Registers start at BufferStartAddress 100. The one-register variable takes 100 with read
		// 0x03 and no write, and the two-register one takes 101 with write 0x06 and no read.
		Assert.Equal(
			new[] { (100u, 1, VariableType.VT_SHORT, (byte)0x03, (byte)0x00), (101u, 2, VariableType.VT_INT, (byte)0x00, (byte)0x06) },
			info.GetModbusVariables().Select(item => (item.GetRegisterNumber(), item.GetRegisterCount(), item.GetRealVariableType(),
														item.GetReadFunction(), item.GetWriteFunction())));
		Assert.Null(info.GetEnablePollingRealVariable(builder));

		var start = plugin.Host.AddProjectVariable("Start", VariableType.VT_BOOL);
		var realStart = new RealVariableStandIn("Start");
		builder.Add(start.UniqueId, realStart);
		device.StartDataTransmissionVariable = start;

		// The info fetched before the start variable was set now returns it, so it reads the
		// device on each call rather than keeping values from when it was made.
		Assert.Same(realStart, info.GetEnablePollingRealVariable(builder));
		Assert.Equal(new[] { shortVariable.VariableId, intVariable.VariableId }, info.GetModbusVariables().Select(item => item.VariableId));
	}

	[Fact]
	public void VariableReferences_SetByPropertyName_MoveBetweenVariables_AndClear() {
		var plugin = new Plugin();
		var (_, device) = plugin.AddInterface();
		var container = (IVariableDescriptorContainer)device;
		var start = plugin.Host.AddProjectVariable("Start", VariableType.VT_BOOL);
		var other = plugin.Host.AddProjectVariable("Other", VariableType.VT_BOOL);

		// References are set by the model's property name, and another name such as Other throws
		// NotSupportedException.
		container.SetVariableDescriptor(nameof(LoraDeviceModel.StartDataTransmissionVariable), start);
		Assert.Same(start, Assert.Single(container.GetVariableDescriptors()));
		var startReference = Assert.Single(start.GetReferences());
		// The path is the InterfacePath format filled with the interface type name and the
		// Parameters caption.
		Assert.Equal(string.Format(Resources.InterfacePath, Resources.InterfaceType, Resources.Parameters), startReference.GetPath());
		Assert.False(startReference.EqualsTarget(plugin.AddInterface().Device));
		Assert.Throws<NotSupportedException>(() => container.SetVariableDescriptor("Other", other));

		container.SetVariableDescriptor(nameof(LoraDeviceModel.StartDataTransmissionVariable), other);
		// Moving the property to another variable drops the reference held on the old one.
		Assert.Empty(start.GetReferences());

		// Clearing from the variable's side also empties the device property and its descriptor
		// list.
		Assert.Single(other.GetReferences()).ClearReference();
		Assert.Null(device.StartDataTransmissionVariable);
		Assert.Empty(container.GetVariableDescriptors());
		Assert.Empty(other.GetReferences());
	}
}
