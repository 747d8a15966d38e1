/*
 * Tests the variables table of a LoRa device editor by driving its commands and checking that the
 * rows, the device model's variable list and the host's descriptors and messages stay in step. The
 * constructor builds a new plugin, interface and editor, and AddRows adds rows the way a user
 * would. The tests then select, remove, replicate and edit rows, or change the model and host
 * directly before calling SynchronizeWithDeviceModel. ReplicationAnswer supplies the replication
 * dialog's result, and ShownForm records the form that was opened.
 */
using Jalmenex.InterfaceLora.Application.BoundaryObjects;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Infrastructure.Adapters;
using Jalmenex.InterfaceLora.Properties;
using Jalmenex.ProgrammableRelay;
using RelayResources = Jalmenex.ProgrammableRelay.Properties.Resources;

namespace Jalmenex.InterfaceLora.Tests;

public class VariablesEditorTests {
	private readonly Plugin _plugin = new();
	private readonly LoraDeviceModel _device;
	private readonly DeviceEditor _editor;

	/// <summary>
	/// xUnit creates a new instance for each test, so every test starts with its own empty device
	/// and host.
	/// </summary>
	public VariablesEditorTests() {
		_device = _plugin.AddInterface().Device;
		_editor = new DeviceEditor(_device, _plugin.Host);
	}

	/// <summary>
	/// Reads the names from the table's row view models, not from the device model, so the asserts
	/// can compare the two.
	/// </summary>
	private IEnumerable<string> RowNames => _editor.Variables.Variables.Select(item => item.Name);

	private void AddRows(int count) {
		for (int i = 0; i < count; i++) {
			_editor.Variables.AddNewVariableCommand.Execute(null);
		}
	}

	[Fact]
	public void Table_AddsRemovesAndMovesTheSelection() {
		AddRows(3);
		var table = _editor.Variables;
		// Added rows are numbered from 1 and take registers upward from 100, one each, and every
		// row gets a host descriptor.
		Assert.Equal(new[] { "Lora1_R", "Lora2_R", "Lora3_R" }, RowNames);
		Assert.Equal(new[] { "100", "101", "102" }, table.Variables.Select(item => item.Register));
		Assert.Equal(3, _plugin.Host.Descriptors.Count);
		Assert.Same(table.Variables[0], table.SelectedVariable);

		// Three moves down from row 0 end on row 2, so moving down stops at the last row instead
		// of wrapping.
		table.SelectRowDownCommand.Execute(null);
		table.SelectRowDownCommand.Execute(null);
		table.SelectRowDownCommand.Execute(null);
		Assert.Same(table.Variables[2], table.SelectedVariable);
		table.SelectRowUpCommand.Execute(null);
		Assert.Equal("Lora2_R", table.SelectedVariable.Name);

		// Removing a middle row selects the row after it. Removing the last row selects the one
		// before it. Removing the only row leaves no selection and disables the command.
		table.RemoveVariableCommand.Execute(null);
		Assert.Equal(new[] { "Lora1_R", "Lora3_R" }, RowNames);
		Assert.Equal(new[] { "Lora1_R", "Lora3_R" }, _device.Variables.Select(item => item.Name));
		Assert.Equal("Lora3_R", table.SelectedVariable.Name);
		table.RemoveVariableCommand.Execute(null);
		Assert.Equal("Lora1_R", table.SelectedVariable.Name);
		table.RemoveVariableCommand.Execute(null);
		Assert.Null(table.SelectedVariable);
		Assert.False(table.RemoveVariableCommand.CanExecute(null));
		Assert.Empty(_plugin.Host.Descriptors);
	}

	[Fact]
	public void Table_KeepsRowsTheHostCannotRemove_AndWarnsWhenNoAddressIsLeft() {
		AddRows(1);
		// This variable is added to the model only, so the host has no descriptor for it and
		// refuses to remove it. The row stays and the device is not marked modified.
		_device.Variables.Add(new LoraVariableModel("Unknown_R", 101, _device));
		_editor.Variables.SynchronizeWithDeviceModel();
		_editor.Variables.SelectedVariable = _editor.Variables.Variables[1];
		_device.IsModified = false;

		_editor.Variables.RemoveVariableCommand.Execute(null);
		Assert.Equal(new[] { "Lora1_R", "Unknown_R" }, RowNames);
		Assert.False(_device.IsModified);

		// With the two existing variables, 14 more make 16 without a message. The next add reports
		// that the address range is exhausted and leaves the count at 16.
		AddRows(14);
		Assert.Empty(_plugin.Host.Messages);
		AddRows(1);
		Assert.Equal(Jalmenex.ExternalInterfaces.Properties.Resources.AddressRangeExhaused, Assert.Single(_plugin.Host.Messages));
		Assert.Equal(16, _device.Variables.Count);
	}

	[Fact]
	public void Table_ReplicatesTheSelectedVariableThroughTheDialog() {
		AddRows(1);
		// Type index 2 is VT_FLOAT, as the asserts below confirm.
		_editor.Variables.SelectedVariableEditor.SelectedTypeIndex = 2;
		_editor.ReplicationAnswer = new VariableReplicationData("Lora1_R", 3, 2, 2);

		_editor.Variables.ReplicateVariableCommand.Execute(null);

		// After the change to float, the form opens with the selected name and a minimum address
		// step of 2. The two copies land at registers 102 and 104 and keep the float type.
		Assert.Equal(("Lora1_R", 2), (_editor.ShownForm?.VariableName, _editor.ShownForm?.MinAddressStep));
		Assert.Equal(new[] { "Lora1_R", "Lora13_R", "Lora14_R" }, RowNames);
		Assert.Equal(new[] { 100u, 102u, 104u }, _device.Variables.Select(item => item.Register));
		Assert.All(_device.Variables, item => Assert.Equal(VariableType.VT_FLOAT, item.Type));
		Assert.Equal(3, _plugin.Host.Descriptors.Count);
		Assert.True(_device.IsModified);
	}

	[Fact]
	public void Replication_IsRefusedOnANameClashOrWhenTheRangeRunsOut() {
		AddRows(2);
		// The first answer is refused for a name clash and the second because the range runs out.
		// The null answer adds no message. The table and model keep both original rows.
		_editor.ReplicationAnswer = new VariableReplicationData("Lora_R", 1, 2, 1);
		_editor.Variables.ReplicateVariableCommand.Execute(null);
		_editor.ReplicationAnswer = new VariableReplicationData("Copy_R", 1, 15, 1);
		_editor.Variables.ReplicateVariableCommand.Execute(null);
		_editor.ReplicationAnswer = null;
		_editor.Variables.ReplicateVariableCommand.Execute(null);

		Assert.Equal(new[] { Resources.ThereIsVariableWithSameName, Jalmenex.ExternalInterfaces.Properties.Resources.AddressRangeExhaused },
			_plugin.Host.Messages);
		Assert.Equal(new[] { "Lora1_R", "Lora2_R" }, RowNames);
		Assert.Equal(2, _device.Variables.Count);
	}

	[Fact]
	public void Table_MarksOverlappingRows_AndFollowsChangesMadeOutside() {
		AddRows(2);
		var table = _editor.Variables;
		table.SelectRowDownCommand.Execute(null);

		// Giving the second row the first row's register marks both rows invalid. Index 0 switches
		// the row to write mode, as a later test shows, and the marking clears.
		table.SelectedVariableEditor.Register.Value = "100";
		Assert.All(table.Variables, row => Assert.False(row.IsValid));
		Assert.True(table.HasError);
		table.SelectedVariableEditor.WriteFunctionIndex = 0;
		Assert.All(table.Variables, row => Assert.True(row.IsValid));

		// The model and host change directly here, so the table only reflects them after
		// SynchronizeWithDeviceModel. Removing the second variable also removes the overlap.
		var outside = _plugin.AddVariable(_device);
		_device.Variables[0].Name = "Renamed_R";
		_plugin.Host.RemoveVariable(_device.Variables[1]);
		table.SynchronizeWithDeviceModel();

		Assert.Equal(new[] { "Renamed_R", outside.Name }, RowNames);
		Assert.False(table.HasError);
	}

	[Fact]
	public void VariableEditor_ChangesNameRegisterTypeModeCountAndComment() {
		AddRows(1);
		var editor = _editor.Variables.SelectedVariableEditor;
		var row = _editor.Variables.SelectedVariable;
		var variable = _device.Variables.Single();

		editor.Name.Value = "Pump_R";
		editor.Register.Value = "110";
		editor.SelectedTypeIndex = 1;
		editor.RegisterCountIndex = 1;
		editor.WriteFunctionIndex = 0;
		editor.Comment = "flow";

		// Choosing a write function turns the variable into a write variable and changes the _R
		// suffix to _W. Register count index 1 gives 2 registers for VT_INT.
		Assert.Equal(("Pump_W", 110u, VariableType.VT_INT, 2, VariableMode.Write, "flow"),
			(variable.Name, variable.Register, variable.Type, variable.GetRegisterCount(), variable.Mode, variable.Comment));
		Assert.Equal((Rs485ReadFunction.Rs485rf_0x00, Rs485WriteFunction.PresetSingleRegister), (variable.ReadFunction, variable.WriteFunction));
		Assert.Equal(("Pump_W", "110", RelayResources.String4, "flow"), (row.Name, row.Register, row.Type, row.Comment));
		Assert.Equal(1, editor.ReadFunctionIndex);
		Assert.Equal("Pump_W", editor.Name.Value);
		Assert.True(editor.IsRegisterCountVisible);

		// Choosing read function index 0 returns the variable to read mode, restores the _R suffix
		// and clears the write function.
		editor.ReadFunctionIndex = 0;
		Assert.Equal(("Pump_R", VariableMode.Read), (variable.Name, variable.Mode));
		Assert.Equal(Rs485WriteFunction.Rs485wfNone, variable.WriteFunction);
	}

	[Fact]
	public void VariableEditor_ChecksTheRegisterAgainstTheRangeLeftByTheType() {
		AddRows(1);
		var editor = _editor.Variables.SelectedVariableEditor;

		// Register 115 fits a one-register bool. A two-register float must start at 114 or lower.
		editor.Register.Value = "115";
		Assert.False(editor.Register.IsWarningVisible);
		editor.SelectedTypeIndex = 2;
		Assert.True(editor.Register.IsWarningVisible);
		Assert.Equal(string.Format(Resources.ValueRange, 100, 114), editor.Register.WarningMessage);

		editor.Name.Value = string.Empty;
		Assert.Equal(Resources.VariableNameCannotBeEmpty, editor.Name.WarningMessage);
		Assert.False(editor.CanChangeSelectedRow);
		// The model still holds register 115 after the range warning.
		Assert.Equal(115u, _device.Variables.Single().Register);
	}

	[Fact]
	public void VariableEditor_TypeChangeRefusedByTheHost_ShowsTheWarningAndKeepsTheType() {
		AddRows(1);
		var editor = _editor.Variables.SelectedVariableEditor;
		var variable = _device.Variables.Single();
		// Once the descriptor holds a reference, the host refuses the type change, so the warning
		// shows and the type stays VT_BOOL.
		_plugin.Host.Descriptors.Single().AddVariableReference(new VariableReferenceFromDevice(_device, "Any"));

		editor.SelectedTypeIndex = 2;

		Assert.True(editor.IsSelectedTypeWarningVisible);
		Assert.Equal(Resources.ShouldDeleteVariableReferences, editor.SelectedTypeWarningMessage);
		Assert.False(editor.CanChangeSelectedRow);
		Assert.True(_editor.Variables.HasError);
		Assert.Equal(VariableType.VT_BOOL, variable.Type);
	}
}
