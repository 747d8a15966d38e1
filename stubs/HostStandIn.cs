// Stand-in for the host program that configures the relay, which is not to be had: a plain host
// that registers interfaces, devices and variables, hands out free slots, keeps variable
// descriptors with their references, answers the variable picker with what its caller queued,
// resolves references found while loading, and keeps the parameters and messages it is given.
using System.Reflection;
using System.Windows.Forms;
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.General;
using Jalmenex.ProgrammableRelay;
using Jalmenex.ProgrammableRelay.Interfaces;
using Nevron.UI.WinForm.Controls;

namespace Stubs;

/// <summary>The host and its variable collection.</summary>
public sealed class HostStandIn : IModuleInterfaceHost, IVariableCollectionController {
	private readonly int _slotCount;
	private readonly Dictionary<Guid, (IModbusDevice Device, IModbusDeviceVariable Variable)> _deviceVariables = new();
	private readonly Queue<IVariableDescriptor?> _queuedPicks = new();

	public HostStandIn(int slotCount) {
		_slotCount = slotCount;
	}

	public List<IModelInfo> Interfaces { get; } = new();

	public List<IModelInfo> Devices { get; } = new();

	/// <summary>Descriptors of the project's own variables and of the devices' variables.</summary>
	public List<VariableDescriptorStandIn> Descriptors { get; } = new();

	public List<string> Messages { get; } = new();

	public VariableDescriptorStandIn AddProjectVariable(string name, VariableType type) {
		var descriptor = new VariableDescriptorStandIn(Guid.NewGuid(), name, type);
		Descriptors.Add(descriptor);
		return descriptor;
	}

	/// <summary>What the picker answers next; null stands for the user cancelling it.</summary>
	public void QueuePick(IVariableDescriptor? descriptor) {
		_queuedPicks.Enqueue(descriptor);
	}

	/// <summary>
	/// Resolves a reference found while a project was loading: the descriptor of the variable is
	/// put into the target's field and keeps the reference.
	/// </summary>
	public void ResolveReference(Guid variableId, object target, RuntimeFieldHandle fieldHandle, BaseReferenceToVariableDescriptor reference) {
		var descriptor = Descriptors.First(item => item.UniqueId == variableId);
		FieldInfo.GetFieldFromHandle(fieldHandle).SetValue(target, descriptor);
		descriptor.AddVariableReference(reference);
	}

	public IEnumerable<NCommand> GetContextCommands(NTreeNode node) {
		return Array.Empty<NCommand>();
	}

	public IVariableCollectionController GetVariableCollectionController() {
		return this;
	}

	public Result<uint> GetFreeSlotNumber() {
		var usedSlots = Interfaces.OfType<IModbusProtocolInterfaceInfo>().Select(item => item.SlotNumber).ToHashSet();
		for (uint slot = 0; slot < _slotCount; slot++) {
			if (!usedSlots.Contains((int)slot)) {
				return Result<uint>.Success(slot);
			}
		}

		return Result<uint>.Failure("Нет свободного слота для интерфейсного модуля.");
	}

	public void ShowMessage(string text, MessageBoxButtons buttons = MessageBoxButtons.OK, JalmenexSystemImages icon = default, IWin32Window owner = null) {
		Messages.Add(text);
		Console.WriteLine($"[{icon}] {text}");
	}

	public IVariableDescriptor? SelectVariableDescriptor(VariableType[] variableTypes, IVariableDescriptor? currentVariableDescriptor) {
		if (_queuedPicks.Count == 0) {
			return null;
		}

		var pick = _queuedPicks.Dequeue();
		return pick is not null && variableTypes.Contains(pick.TypeVariable) ? pick : null;
	}

	public void AddInterfaceInfo(IModelInfo interfaceInfo) {
		Interfaces.Add(interfaceInfo);
	}

	public void AddDeviceInfo(IModelInfo deviceInfo) {
		Devices.Add(deviceInfo);
		deviceInfo.ParentModelInfo.GetModelChildren().Add(deviceInfo);
	}

	public void AddVariableDescriptorFromModel(IModbusDevice device, IModbusDeviceVariable variable) {
		device.AddVariableModel(variable);
		_deviceVariables[variable.VariableId] = (device, variable);
		Descriptors.Add(new VariableDescriptorStandIn(variable.VariableId, variable.Name, variable.Type));
	}

	public Result RemoveVariable(IModbusDeviceVariable variable) {
		if (!_deviceVariables.TryGetValue(variable.VariableId, out var entry)) {
			return Result.Failure("Переменная не найдена.");
		}

		entry.Device.RemoveVariableModel(entry.Variable);
		_deviceVariables.Remove(variable.VariableId);
		Descriptors.RemoveAll(item => item.UniqueId == variable.VariableId);
		return Result.Success();
	}

	public bool CanChangeTypeVariable(Guid variableId, VariableType newType) {
		var descriptor = Descriptors.FirstOrDefault(item => item.UniqueId == variableId);
		return descriptor is null || !descriptor.GetReferences().Any();
	}
}

/// <summary>A variable descriptor with a real list of references.</summary>
public sealed class VariableDescriptorStandIn : IVariableDescriptor {
	private readonly List<BaseReferenceToVariableDescriptor> _references = new();

	public VariableDescriptorStandIn(Guid uniqueId, string name, VariableType type) {
		UniqueId = uniqueId;
		NameVariable = name;
		TypeVariable = type;
	}

	public string NameVariable { get; }

	public Guid UniqueId { get; }

	public Guid OwnerUniqueId => Guid.Empty;

	public VariableType TypeVariable { get; }

	public bool IsEmpty => false;

	public bool IsUsedInProject => _references.Count > 0;

	public void AddVariableReference(BaseReferenceToVariableDescriptor referenceToVariableDescriptor) {
		_references.Add(referenceToVariableDescriptor);
	}

	public int RemoveExternalReference(object target) {
		return _references.RemoveAll(item => item.EqualsTarget(target));
	}

	public void RemoveVariableReferenceByPropertyName(object target, string propertyName) {
		_references.RemoveAll(item => item is BaseVariableReferenceFromProperty fromProperty
									  && fromProperty.PropertyName == propertyName
									  && item.EqualsTarget(target));
	}

	public void RemoveAllVariableReferences(object target) {
		RemoveExternalReference(target);
	}

	public void RemoveVariableReference(BaseReferenceToVariableDescriptor reference) {
		_references.Remove(reference);
	}

	public IEnumerable<BaseReferenceToVariableDescriptor> GetReferences() {
		return _references.ToArray();
	}

	public BaseReferenceToVariableDescriptor? FindReferenceByTarget(object target) {
		return _references.FirstOrDefault(item => item.EqualsTarget(target));
	}
}

/// <summary>The host's parameter factory: keeps the created parameters in order.</summary>
public sealed class ParameterFactoryStandIn : IDeviceParameterFactory {
	public List<ParameterStandIn> Created { get; } = new();

	public IParameter Create(string name, Type type, int index, string description, bool isReadOnly) {
		var parameter = new ParameterStandIn(name, index);
		Created.Add(parameter);
		return parameter;
	}
}

/// <summary>A parameter written to or read from the relay.</summary>
public sealed class ParameterStandIn : IParameter {
	public ParameterStandIn(string name, int index) {
		Name = name;
		Index = index;
	}

	public string Name { get; }

	public int Index { get; }

	public string Value { get; set; } = string.Empty;

	public string Error { get; set; } = string.Empty;
}

/// <summary>The relay program builder: maps variable ids to the program's real variables.</summary>
public sealed class BuilderFacadeStandIn : ISeries200BuilderFacade {
	private readonly Dictionary<Guid, IRealVariable> _variables = new();

	public void Add(Guid variableId, IRealVariable variable) {
		_variables[variableId] = variable;
	}

	public IRealVariable? GetVariable(Guid variableId) {
		return _variables.TryGetValue(variableId, out var variable) ? variable : null;
	}
}

/// <summary>A variable of the built relay program.</summary>
public sealed class RealVariableStandIn : IRealVariable {
	public RealVariableStandIn(string name) {
		Name = name;
	}

	public string Name { get; }

	public override string ToString() => Name;
}
