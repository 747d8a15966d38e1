// Does the host's part with the plug-in, through its public types and the host stand-in in stubs/.
using System.Reflection;
using DomainTemplates;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Infrastructure.Adapters;
using Jalmenex.InterfaceLora.Infrastructure.Details;
using Jalmenex.ProgrammableRelay;
using Jalmenex.ProgrammableRelay.Interfaces;
using Jalmenex.ProgrammableRelay.Series200;
using Stubs;

var description = new LoraInterfaceDescription {
	BufferStartAddress = 100,
	BufferMaxSize = 16,
	NetAddress = 1,
	BaseRegisterAddress = 100,
	CanNotifyOnPowerLoss = true,
	CanAdd = true,
	CanRemove = true
};
var host = new HostStandIn(slotCount: 2);

// 1. The host finds the module factory in the plug-in's assembly.
// The WPF views' types don't load under Mono, so the search goes through the types that do.
Type[] types;
try {
	types = typeof(InterfaceLoraModel).Assembly.GetTypes();
} catch (ReflectionTypeLoadException e) {
	types = e.Types.Where(type => type is not null).ToArray();
}

var factoryType = types.Single(type => {
	try {
		return typeof(IInterfaceModuleFactory).IsAssignableFrom(type);
	} catch (TypeLoadException) {
		return false;
	}
});
var moduleFactory = (IInterfaceModuleFactory)Activator.CreateInstance(factoryType);
var module = moduleFactory.CreateInterfaceModule(description, host);
Console.WriteLine($"Module {module.GetTypeName()}: CanAdd={module.CanAdd}, CanRemove={module.CanRemove}, "
				  + $"ShouldAddByDefault={module.ShouldAddByDefault}, HasFixedSlotNumber={module.HasFixedSlotNumber}");
Console.WriteLine("The node containers show WPF views and are not made here.");

// 2. Interfaces are added until the host's slots are used up; the last try shows the message.
while (host.Messages.Count == 0) {
	module.CreateDefaultInterface();
}

foreach (var added in host.Interfaces.Cast<InterfaceLoraModel>()) {
	Console.WriteLine($"Added {added} in slot {added.SlotNumber}, devices: {added.GetModelChildren().Count}");
}

// 3. Variables are added the way the host's Modbus table does, and a project bit variable is
// linked as the device's start-transmission variable.
var interfaceModel = (InterfaceLoraModel)host.Interfaces[0];
var device = (IModbusDevice)interfaceModel.GetModelChildren()[0];
var facade = new LoraDevicePresenterFacade(device);
var counter = facade.CreateVariable("Counter", VariableType.VT_INT).Value;
host.AddVariableDescriptorFromModel(device, counter);
var setpoint = facade.CreateVariable("Setpoint", VariableType.VT_FLOAT).Value;
host.AddVariableDescriptorFromModel(device, setpoint);
facade.HandleWriteFunctionChanged(setpoint.VariableId, Rs485WriteFunction.PresetSingleRegister);
var copy = facade.DuplicateVariable(counter).Value;
host.AddVariableDescriptorFromModel(device, copy);
var start = host.AddProjectVariable("StartTransmission", VariableType.VT_BOOL);
((IVariableDescriptorContainer)device).SetVariableDescriptor("StartDataTransmissionVariable", start);

// 4. The parameters written to the relay.
var parameterFactory = new ParameterFactoryStandIn();
foreach (ParameterStandIn parameter in interfaceModel.GetDeviceParameters(parameterFactory)
			 .Concat(((IModelInfo)device).GetDeviceParameters(parameterFactory))) {
	Console.WriteLine($"Parameter {parameter.Name}[{parameter.Index}] = {parameter.Value}");
}

// 5. The project is saved and loaded into a new model; the host resolves the start variable link
// once the project has loaded.
var snapshot = interfaceModel.CreateSnapshot();
using (DomainEvents.RegisterHandler<ReferenceToVariableDiscoveredEvent>(found =>
		   host.ResolveReference(found.VariableUId, found.Target, found.FieldHandle, found.ReferenceToVariable))) {
	var loaded = new InterfaceLoraModel(snapshot, description, new InterfaceLoraContainerFactory(false), new LoraDeviceContainerFactory());
	DomainEvents.RaiseDeferredEvents();
	interfaceModel = loaded;
}

var loadedDevice = (IVariableDescriptorContainer)interfaceModel.GetModelChildren()[0];
Console.WriteLine($"Loaded {interfaceModel} (id {interfaceModel.UniqueId}), start variable: "
				  + string.Join(", ", loadedDevice.GetVariableDescriptors().Select(item => item.NameVariable)));

// 6. What the relay program build reads.
var builder = new BuilderFacadeStandIn();
builder.Add(start.UniqueId, new RealVariableStandIn(start.NameVariable));
foreach (var deviceInfo in interfaceModel.GetDeviceInfos()) {
	Console.WriteLine($"Device {deviceInfo.Name}: slot {deviceInfo.GetSlotNumber()}, address {deviceInfo.Address}, "
					  + $"protocol {deviceInfo.GetProtocol()}, type {deviceInfo.GetInterfaceType()}, group {deviceInfo.GetGroupName()}, "
					  + $"polling enabled by {deviceInfo.GetEnablePollingRealVariable(builder)}");
	foreach (var variable in deviceInfo.GetModbusVariables()) {
		Console.WriteLine($"  {variable.Name}: register {variable.GetRegisterNumber()} x{variable.GetRegisterCount()}, "
						  + $"{variable.GetRealVariableType()}, read 0x{variable.GetReadFunction():X2}, write 0x{variable.GetWriteFunction():X2}");
	}
}
