using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.General;
using Jalmenex.InterfaceLora.Application;
using Jalmenex.InterfaceLora.Application.BoundaryObjects;
using Jalmenex.InterfaceLora.Application.Commands;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Presenters;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;
using Jalmenex.ProgrammableRelay;
using Jalmenex.ProgrammableRelay.Series200;
using Nevron.UI.WinForm.Controls;
using Stubs;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalmenex.InterfaceLora.Tests;

/// <summary>
/// The plug-in as the host loads it: the module from the factory found in the assembly, working
/// with the host stand-in. The device's registers are 100 to 115.
/// </summary>
internal sealed class Plugin {
	public Plugin(int slotCount = 2, LoraInterfaceDescription? description = null) {
		Description = description ?? CreateDescription();
		Host = new HostStandIn(slotCount);
		// The WPF views' types don't load under Mono: the host looks among the types that do.
		Type[] types;
		try {
			types = typeof(InterfaceLoraModel).Assembly.GetTypes();
		} catch (System.Reflection.ReflectionTypeLoadException e) {
			types = e.Types.Where(type => type is not null).ToArray();
		}

		var factoryType = types.Single(IsModuleFactory);
		Factory = (IInterfaceModuleFactory)Activator.CreateInstance(factoryType);
		Module = Factory.CreateInterfaceModule(Description, Host);
	}

	public LoraInterfaceDescription Description { get; }

	private static bool IsModuleFactory(Type type) {
		try {
			return typeof(IInterfaceModuleFactory).IsAssignableFrom(type);
		} catch (TypeLoadException) {
			return false;
		}
	}

	public HostStandIn Host { get; }

	public IInterfaceModuleFactory Factory { get; }

	public IInterfaceModule Module { get; }

	public static LoraInterfaceDescription CreateDescription(bool hasFixedSlotNumber = false) => new() {
		BufferStartAddress = 100,
		BufferMaxSize = 16,
		NetAddress = 5,
		BaseRegisterAddress = 300,
		FixedSlotNumber = 3,
		HasFixedSlotNumber = hasFixedSlotNumber,
		CanNotifyOnPowerLoss = true,
		CanAdd = true,
		ShouldAddByDefault = true
	};

	/// <summary>Adds an interface through the module and returns it with its device.</summary>
	public (InterfaceLoraModel Interface, LoraDeviceModel Device) AddInterface() {
		Module.CreateDefaultInterface();
		var model = (InterfaceLoraModel)Host.Interfaces.Last();
		return (model, (LoraDeviceModel)model.GetModelChildren().Single());
	}

	/// <summary>Adds a variable the way the host's Modbus table does.</summary>
	public LoraVariableModel AddVariable(LoraDeviceModel device, VariableType type = VariableType.VT_BOOL) {
		var variable = new Infrastructure.Adapters.LoraDevicePresenterFacade(device).CreateVariable("Var", type).Value;
		Host.AddVariableDescriptorFromModel(device, variable);
		return (LoraVariableModel)variable;
	}

	/// <summary>The network settings editor with the validators that InterfaceLoraContainer gives it.</summary>
	public static NetworkParametersViewModel NetworkSettings(InterfaceLoraModel model) => new(model,
		new CompositeValidator<string>(new HexValueValidator(32), new HexValueRangeValidator(1u, uint.MaxValue)),
		new UshortValueValidator(0, 65535), new HexValueValidator(64), new HexValueValidator(128));
}

/// <summary>
/// The device's editors wired as LoraDeviceContainerFactory wires them; the test answers the
/// replication dialog itself.
/// </summary>
internal sealed class DeviceEditor : IShowReplicateFormService {
	public DeviceEditor(LoraDeviceModel device, HostStandIn host) {
		var addressPool = new RegisterAddressPool();
		var nameGenerator = new VariableNameGenerator();
		Variables = new VariablesEditorPresenter(device,
			new AddNewVariableService(device, addressPool, nameGenerator, host),
			new DeleteVariableService(device, host),
			new ReplicateVariableService(device, addressPool, nameGenerator, host, this),
			new ValidateDeviceVariablesService(),
			new VariablePresenter(device, new ChangeVariableModeService(device, nameGenerator), new ChangeVariableTypeService(device, host)));
		UserParameters = new UserParametersViewModel(device, new ChangeVariableService(device, host),
			new UshortValueValidator(0, ushort.MaxValue), new UshortValueValidator(0, byte.MaxValue));
	}

	public VariablesEditorPresenter Variables { get; }

	public UserParametersViewModel UserParameters { get; }

	/// <summary>What the dialog answers; null is a cancelled dialog.</summary>
	public VariableReplicationData? ReplicationAnswer { get; set; }

	public ShowReplicationFormCommand? ShownForm { get; private set; }

	public Result<VariableReplicationData> Show(ShowReplicationFormCommand command) {
		ShownForm = command;
		return ReplicationAnswer is null
				   ? Result<VariableReplicationData>.Failure()
				   : Result<VariableReplicationData>.Success(ReplicationAnswer);
	}
}

/// <summary>Node containers with a tree node only, in place of the WPF editors.</summary>
internal sealed class TreeOnlyContainerFactory : INodeContainerFactory {
	public INodeContainer CreateNodeContainer(IModelInfo model, IModuleHost host) => new TreeOnlyContainer(model);

	private sealed class TreeOnlyContainer : INodeContainer {
		private readonly IModelInfo _model;
		private readonly TreeNodeEx _node;

		public TreeOnlyContainer(IModelInfo model) {
			_model = model;
			_node = new TreeNodeEx(this, new NCommand[0]);
		}

		public System.Windows.Forms.Control TopControl => null;

		public System.Windows.Forms.Control Content => null;

		public void UpdateTreeNodeText() {
		}

		public void UpdateModelFromParameters(out string error) => error = string.Empty;

		public NTreeNode GetTreeNode() => _node;

		public IModelInfo GetModelInfo() => _model;

		public ValidationResult ValidateData() => ValidationResult.Success;

		public void Dispose() {
		}
	}
}
