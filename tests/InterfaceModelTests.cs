/*
 * Tests the LoRa interface model through its network-settings editor, the parameters it writes to
 * the relay and reads back, and its snapshot. Settings are edited through the view model built
 * with the validators the interface's container uses. Parameters come from a factory that records
 * what it creates, so a test can fill in read-back answers. Snapshots are reloaded while a
 * DomainEvents handler passes each discovered variable reference to the host.
 */
using DomainTemplates;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Infrastructure.Details;
using Jalmenex.InterfaceLora.Properties;
using Jalmenex.ProgrammableRelay;
using Stubs;

namespace Jalmenex.InterfaceLora.Tests;

public class InterfaceModelTests {
	/// <summary>
	/// Values that pass validation reach model.NetworkParameters at once and mark the model
	/// modified. An invalid Application ID shows a warning but sets HasError only after OTAA is
	/// selected.
	/// </summary>
	[Fact]
	public void NetworkSettings_CommitValidValues_AndOnlyErrorsOfTheSelectedActivationBlockTheNode() {
		var (model, _) = new Plugin().AddInterface();
		var settings = Plugin.NetworkSettings(model);

		settings.ActivationType = ActivationType.ABP;
		// The editor drops the spaces, so "01 02 0A 0B" is stored as 01020A0B.
		settings.DeviceAddress.Value = "01 02 0A 0B";
		settings.Timeout.Value = "30";
		settings.Region = RegionIdentifier.Ru864;
		settings.DataRate = SpreadingFactor.SF12;
		settings.IsAdaptiveModeEnabled = false;
		settings.ShouldNotifyOnPowerFail = false;
		// XYZ is not valid hex; it stays invalid so the test can check which activation type
		// counts it.
		settings.ApplicationId.Value = "XYZ";

		var parameters = model.NetworkParameters;
		Assert.True(settings.IsAbpActivationModeSelected);
		Assert.Equal(ActivationType.ABP, parameters.ActivationType);
		Assert.Equal("01020A0B", parameters.DeviceAddress);
		Assert.Equal((ushort)30, parameters.Timeout);
		Assert.Equal(RegionIdentifier.Ru864, parameters.Region);
		Assert.Equal(SpreadingFactor.SF12, parameters.DataRate);
		Assert.False(parameters.AdaptiveMode);
		Assert.False(parameters.NotifyOnPowerFail);
		Assert.True(model.IsModified);
		Assert.True(settings.ApplicationId.IsWarningVisible);
		Assert.False(settings.HasError);

		settings.ActivationType = ActivationType.OTAA;
		Assert.True(settings.HasError);
	}

	/// <summary>
	/// Each bad entry shows its own warning and leaves the model's value as it was: DeviceAddress
	/// keeps FFFFFFFF and Timeout keeps 5.
	/// </summary>
	[Fact]
	public void NetworkSettings_RefuseZeroDevAddrWrongCharactersLengthAndTimeout_KeepingTheModel() {
		var (model, _) = new Plugin().AddInterface();
		var settings = Plugin.NetworkSettings(model);

		settings.ActivationType = ActivationType.ABP;
		// All zeros is below the lower bound of 1 held by the address range validator, hence the
		// range message from 00 00 00 01 to FF FF FF FF.
		settings.DeviceAddress.Value = "00 00 00 00";
		// AB has two characters where the message expects 32.
		settings.NetworkSessionKey.Value = "AB";
		// The length is right, but G is outside 0-9 and A-F.
		settings.ApplicationSessionKey.Value = new string('G', 32);
		// 65536 is one past ushort.MaxValue.
		settings.Timeout.Value = "65536";

		Assert.Equal(string.Format(Resources.ValueRange, "00 00 00 01", "FF FF FF FF"), settings.DeviceAddress.WarningMessage);
		Assert.Equal(string.Format(Resources.InputMustContainCertainCharactersCount, 32), settings.NetworkSessionKey.WarningMessage);
		Assert.Equal(string.Format(Resources.InvalidCharacterError, "0-9, A-F"), settings.ApplicationSessionKey.WarningMessage);
		Assert.Equal(string.Format(Resources.ValueRange, 0, 65535), settings.Timeout.WarningMessage);
		Assert.True(settings.HasError);
		Assert.Equal("FFFFFFFF", model.NetworkParameters.DeviceAddress);
		Assert.Equal((ushort)5, model.NetworkParameters.Timeout);
	}

	/// <summary>
	/// Interface parameters come out in a fixed order. A value spread over several parts is written
	/// as several entries of one name with rising indexes, as key.s shows with 0 to 3.
	/// </summary>
	[Fact]
	public void Parameters_WrittenToTheRelay_NameInterfaceAndDeviceValues() {
		var plugin = new Plugin();
		plugin.AddInterface();
		var (model, device) = plugin.AddInterface();
		var factory = new ParameterFactoryStandIn();

		var interfaceParameters = model.GetDeviceParameters(factory).Cast<ParameterStandIn>().ToList();
		var deviceParameters = device.GetDeviceParameters(factory).Cast<ParameterStandIn>()
			.Select(item => $"{item.Name}[{item.Index}]={item.Value}");

		// 32 entries in all: con.t, one adr.d, four each of key.s, key.w and key.a, two each of
		// uid.a and eui.d, then fourteen single values.
		var expectedNames = new[] { "con.t" }
			.Concat(Enumerable.Repeat("adr.d", 1)).Concat(Enumerable.Repeat("key.s", 4)).Concat(Enumerable.Repeat("key.w", 4))
			.Concat(Enumerable.Repeat("uid.a", 2)).Concat(Enumerable.Repeat("key.a", 4)).Concat(Enumerable.Repeat("eui.d", 2))
			.Concat(new[] { "reg.a", "Rgn", "drt", "t.wr", "cnt.W", "Pwr", "slt", "Prot", "bPS", "Sbit", "PrtY", "LEn", "rSdL", "P.tYP" });
		Assert.Equal(expectedNames, interfaceParameters.Select(item => item.Name));
		Assert.Equal(new[] { 0, 1, 2, 3 }, interfaceParameters.Where(item => item.Name == "key.s").Select(item => item.Index));
		var values = interfaceParameters.GroupBy(item => item.Name).ToDictionary(group => group.Key, group => group.First());
		// cnt.W is BufferMaxSize 16, slt is slot 1 of the second interface, and bPS is 115200.
		Assert.Equal("16", values["cnt.W"].Value);
		Assert.Equal("1", values["slt"].Value);
		Assert.Equal(1, values["Prot"].Index);
		Assert.Equal("1", values["reg.a"].Value);
		Assert.Equal("115200", values["bPS"].Value);
		// 5 and 300 are the description's NetAddress and BaseRegisterAddress. 2, 100 and 100 are
		// the attempts, polling time and timeout of a device that has not been edited.
		Assert.Equal(new[] { "d.Adr[16]=5", "adr.b[-1]=300", "d.rPt[16]=2", "d.Prd[16]=100", "d.ti[16]=100" }, deviceParameters);
	}

	/// <summary>
	/// Read-back works on the parameter objects made while writing. The test fills some of them
	/// with answers, then the models parse them and report the ones they cannot parse.
	/// </summary>
	[Fact]
	public void ReadBack_UpdatesTheModels_AndReportsUnreadableValues() {
		var (model, device) = new Plugin().AddInterface();
		var factory = new ParameterFactoryStandIn();
		_ = model.GetDeviceParameters(factory).Concat(device.GetDeviceParameters(factory)).ToList();
		// Picks the index-th parameter with a given name among those the factory made, in creation
		// order.
		ParameterStandIn Read(string name, int index = 0) => factory.Created.Where(item => item.Name == name).ElementAt(index);

		Read("Rgn").Value = "11";
		Read("reg.a").Value = "2";
		Read("t.wr").Value = "60";
		// Only the fourth part of key.w is zeroed and the other three keep their default, so the
		// session key reads 24 F followed by 8 zeros.
		Read("key.w", 3).Value = "00000000";
		Read("d.Prd").Value = "500";
		// An unparsable value that also carries an error text: Timeout keeps 100, and the error
		// line ends with that text.
		Read("d.ti").Value = "x";
		Read("d.ti").Error = "no answer";
		// con.t cannot be parsed, which gives the single interface error line.
		Read("con.t").Value = "x";

		// Each model reports one line per failed value, ending in a newline, as the two equality
		// asserts below show.
		model.UpdateByParameters(out var interfaceError);
		device.UpdateByParameters(out var deviceError);

		Assert.Equal(RegionIdentifier.Ru864, model.NetworkParameters.Region);
		Assert.False(model.NetworkParameters.AdaptiveMode);
		Assert.Equal((ushort)60, model.NetworkParameters.Timeout);
		Assert.Equal(new string('F', 24) + "00000000", model.NetworkParameters.NetworkSessionKey);
		Assert.Equal(500u, device.PollingTime);
		Assert.Equal(100u, device.Timeout);
		Assert.Equal(InterfaceLoraModel.BuildReadingError(Resources.ActivationType, Read("con.t")) + Environment.NewLine, interfaceError);
		Assert.Equal(LoraDeviceModel.GenerateError(Resources.TimeoutDescription, Read("d.ti")) + Environment.NewLine, deviceError);
		Assert.EndsWith("no answer", deviceError.TrimEnd());
	}

	/// <summary>
	/// With no parameters created, every value counts as unreadable: 12 interface lines, 3 device
	/// lines, and Attempts keeps 2.
	/// </summary>
	[Fact]
	public void ReadBack_BeforeAnyWrite_ReportsEveryValue() {
		var (model, device) = new Plugin().AddInterface();

		model.UpdateByParameters(out var interfaceError);
		device.UpdateByParameters(out var deviceError);

		Assert.Equal(12, interfaceError.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Length);
		Assert.Equal(3, deviceError.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Length);
		Assert.Equal(2u, device.Attempts);
	}

	/// <summary>
	/// A snapshot holding interface, device, variable and start variable is loaded into a new
	/// model. The start variable comes back through the host resolving the discovered-reference
	/// event.
	/// </summary>
	[Fact]
	public void Snapshot_RoundTrip_RestoresInterfaceDeviceVariables_AndTheHostResolvesTheStartVariable() {
		var plugin = new Plugin();
		var (model, device) = plugin.AddInterface();
		model.NetworkParameters.ActivationType = ActivationType.ABP;
		model.NetworkParameters.Region = RegionIdentifier.Kr920;
		model.NetworkParameters.DeviceAddress = "0A0B0C0D";
		device.PollingTime = 250;
		var variable = plugin.AddVariable(device, VariableType.VT_INT);
		variable.SetRegisterCount(2);
		variable.Comment = "flow";
		variable.WriteFunction = Rs485WriteFunction.PresetSingleRegister;
		var start = plugin.Host.AddProjectVariable("Start", VariableType.VT_BOOL);
		device.StartDataTransmissionVariable = start;

		var snapshot = model.CreateSnapshot();
		InterfaceLoraModel loaded;
		// The handler receives the discovered references when RaiseDeferredEvents runs, which
		// happens inside this block while the handler is registered.
		using (DomainEvents.RegisterHandler<ReferenceToVariableDiscoveredEvent>(found =>
				   plugin.Host.ResolveReference(found.VariableUId, found.Target, found.FieldHandle, found.ReferenceToVariable))) {
			loaded = new InterfaceLoraModel(snapshot, plugin.Description, new InterfaceLoraContainerFactory(false), new LoraDeviceContainerFactory());
			DomainEvents.RaiseDeferredEvents();
		}

		// The loaded model has one device, rebuilt under the same UniqueId along with its
		// variable.
		var loadedDevice = (LoraDeviceModel)Assert.Single(loaded.GetModelChildren());
		var loadedVariable = Assert.Single(loadedDevice.Variables);
		Assert.Equal(model.UniqueId, loaded.UniqueId);
		Assert.Equal(ActivationType.ABP, loaded.NetworkParameters.ActivationType);
		Assert.Equal(RegionIdentifier.Kr920, loaded.NetworkParameters.Region);
		Assert.Equal("0A0B0C0D", loaded.NetworkParameters.DeviceAddress);
		Assert.Equal(device.UniqueId, loadedDevice.UniqueId);
		Assert.Equal(250u, loadedDevice.PollingTime);
		Assert.Equal(device.RegisterAddressRange, loadedDevice.RegisterAddressRange);
		Assert.Equal(
			(variable.VariableId, variable.Name, variable.Register, variable.Type, 2, "flow", variable.ReadFunction, Rs485WriteFunction.PresetSingleRegister),
			(loadedVariable.VariableId, loadedVariable.Name, loadedVariable.Register, loadedVariable.Type, loadedVariable.GetRegisterCount(),
				loadedVariable.Comment, loadedVariable.ReadFunction, loadedVariable.WriteFunction));
		// Resolution returns the same project variable and adds a reference that targets the
		// loaded device.
		Assert.Same(start, loadedDevice.StartDataTransmissionVariable);
		Assert.Contains(start.GetReferences(), reference => reference.EqualsTarget(loadedDevice));
	}

	/// <summary>
	/// With no start variable, the snapshot raises no discovery event and the loaded device has no
	/// descriptors.
	/// </summary>
	[Fact]
	public void Snapshot_WithoutStartVariable_LeavesNothingToResolve() {
		var plugin = new Plugin();
		var (model, _) = plugin.AddInterface();
		var found = 0;

		using (DomainEvents.RegisterHandler<ReferenceToVariableDiscoveredEvent>(_ => found++)) {
			var loaded = new InterfaceLoraModel(model.CreateSnapshot(), plugin.Description, new InterfaceLoraContainerFactory(false), new LoraDeviceContainerFactory());
			DomainEvents.RaiseDeferredEvents();
			Assert.Empty(((LoraDeviceModel)loaded.GetModelChildren().Single()).GetVariableDescriptors());
		}

		Assert.Equal(0, found);
	}
}
