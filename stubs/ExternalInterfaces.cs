// Stand-in for the host program's Jalmenex.ExternalInterfaces assembly, which is not to be had:
// the plug-in API types that the plug-in calls or implements, written from their callers.
using System.Drawing;
using System.Windows.Forms;
using Jalmenex.ExternalInterfaces.BoundaryObjects;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.General;
using Jalmenex.ProgrammableRelay;
using Jalmenex.ProgrammableRelay.Series200;
using Nevron.UI.WinForm.Controls;

namespace Jalmenex.ExternalInterfaces {
	/// <summary>Outcome of a validation: success, or the message that tells what is wrong.</summary>
	public sealed class ValidationResult {
		public ValidationResult(string message) {
			Message = message;
			IsSuccessful = false;
		}

		private ValidationResult() {
			Message = string.Empty;
			IsSuccessful = true;
		}

		public static ValidationResult Success { get; } = new();

		public bool IsSuccessful { get; }

		public string Message { get; }
	}

	/// <summary>Makes the node container (tree node and editors) of a model.</summary>
	public interface INodeContainerFactory {
		INodeContainer CreateNodeContainer(IModelInfo model, IModuleHost host);
	}

	/// <summary>A tree node of the host's project with its editors.</summary>
	public interface INodeContainer : IDisposable {
		Control TopControl { get; }

		Control Content { get; }

		void UpdateTreeNodeText();

		void UpdateModelFromParameters(out string error);

		NTreeNode GetTreeNode();

		IModelInfo GetModelInfo();

		ValidationResult ValidateData();
	}

	/// <summary>The node container of an interface module that sits in a slot.</summary>
	public interface IDeviceInterfaceNodeContainer {
		int SlotNumber { get; }

		bool IsSlotNumberFixed { get; }

		void NotifyOnSlotOccupied(int slotNumber);

		void NotifyOnSlotReleased(int slotNumber);
	}

	/// <summary>A project tree node that knows its container and its context commands.</summary>
	public class TreeNodeEx : NTreeNode {
		public TreeNodeEx(INodeContainer container, NCommand[] contextCommands) {
			Container = container;
			ContextCommands = new List<NCommand>(contextCommands);
		}

		public INodeContainer Container { get; }

		public List<NCommand> ContextCommands { get; }
	}

	/// <summary>The host as a plug-in module sees it.</summary>
	public interface IModuleHost {
		IEnumerable<NCommand> GetContextCommands(NTreeNode node);
	}

	/// <summary>A parameter written to and read from the relay.</summary>
	public interface IParameter {
		string Value { get; set; }

		string Error { get; }
	}

	/// <summary>Creates the host's parameters for a module.</summary>
	public interface IDeviceParameterFactory {
		IParameter Create(string name, Type type, int index, string description, bool isReadOnly);
	}

	/// <summary>What the host's generic Modbus table asks a presenter to validate.</summary>
	public enum ModbusVariableValidatingParameter {
		Register,
		Address
	}
}

namespace Jalmenex.ExternalInterfaces.Interfaces {
	/// <summary>The host with the services that an interface module uses.</summary>
	public interface IModuleInterfaceHost : IModuleHost {
		IVariableCollectionController GetVariableCollectionController();

		Result<uint> GetFreeSlotNumber();

		void ShowMessage(string text, MessageBoxButtons buttons = MessageBoxButtons.OK, JalmenexSystemImages icon = default, IWin32Window owner = null);

		IVariableDescriptor? SelectVariableDescriptor(VariableType[] variableTypes, IVariableDescriptor? currentVariableDescriptor);
	}

	/// <summary>The host's collection of interfaces, devices and their variables.</summary>
	public interface IVariableCollectionController {
		void AddInterfaceInfo(IModelInfo interfaceInfo);

		void AddDeviceInfo(IModelInfo deviceInfo);

		void AddVariableDescriptorFromModel(IModbusDevice device, IModbusDeviceVariable variable);

		Result RemoveVariable(IModbusDeviceVariable variable);

		bool CanChangeTypeVariable(Guid variableId, VariableType newType);
	}

	/// <summary>A model shown in the host's project tree.</summary>
	public interface IModelInfo {
		bool IsModified { get; set; }

		IModelInfo ParentModelInfo { get; }

		INodeContainer CreateNodeContainer(IModuleHost host);

		IList<IModelInfo> GetModelChildren();

		IEnumerable<IParameter> GetDeviceParameters(IDeviceParameterFactory parameterFactory);
	}

	/// <summary>A Modbus device that holds variables.</summary>
	public interface IModbusDevice {
		IEnumerable<IModbusDeviceVariable> GetDeviceVariables();

		void AddVariableModel(IModbusDeviceVariable variableModel);

		void RemoveVariableModel(IModbusDeviceVariable variableModel);
	}

	/// <summary>A variable of a Modbus device, as the host's Modbus table edits it.</summary>
	public interface IModbusDeviceVariable {
		Guid VariableId { get; set; }

		string Name { get; set; }

		Rs485ReadFunction ReadFunction { get; set; }

		Rs485WriteFunction WriteFunction { get; set; }

		VariableType Type { get; set; }

		uint Register { get; set; }

		uint Bit { get; set; }

		string Comment { get; set; }

		IModbusDevice DeviceModelInfo { get; set; }

		int GetRegisterCount();

		IModbusDeviceVariable Clone();
	}

	/// <summary>What the host's generic Modbus table asks of a device's module.</summary>
	public interface IModbusDevicePresenterFacade {
		Result<IModbusDeviceVariable> CreateVariable(string name, VariableType type);

		Result<IModbusDeviceVariable> DuplicateVariable(IModbusDeviceVariable originalVariable);

		void HandleReadFunctionChanged(Guid variableId, Rs485ReadFunction readFunction);

		void HandleWriteFunctionChanged(Guid variableId, Rs485WriteFunction writeFunction);

		ValidationResult ValidateParameter(IModbusDeviceVariable variable, object value, ModbusVariableValidatingParameter parameter);

		bool TryGetNextFreeAddress(out uint register);
	}

	/// <summary>An interface module loaded by the host.</summary>
	public interface IInterfaceModule {
		bool CanAdd { get; }

		bool CanRemove { get; }

		bool ShouldAddByDefault { get; }

		bool HasFixedSlotNumber { get; }

		uint FixedSlotNumber { get; }

		void Initialize(IModuleHost host);

		INodeContainer CreateNodeContainer(IModelInfo model);

		string GetTypeName();

		Image GetIcon();

		void CreateDefaultInterface();

		IModelInfo CreateModel(DeviceInfo deviceInfo);
	}

	/// <summary>What the host looks for in a plug-in's assembly.</summary>
	public interface IInterfaceModuleFactory {
		IInterfaceModule CreateInterfaceModule(BaseInterfaceDescription interfaceDescription, IModuleInterfaceHost host);
	}
}

namespace Jalmenex.ExternalInterfaces.BoundaryObjects {
	/// <summary>What the relay reports of a device in a slot.</summary>
	public sealed class DeviceInfo {
		public int SlotNumber { get; set; }
	}
}

namespace Jalmenex.ExternalInterfaces.DomainEvents {
	/// <summary>Raised when the project was changed.</summary>
	public sealed class ProjectModifiedEvent : DomainTemplates.DomainEvent {
	}
}

namespace Jalmenex.ExternalInterfaces.Properties {
	/// <summary>The host's texts.</summary>
	public static class Resources {
		public static string AddressRangeExhaused => "Свободные адреса регистров закончились.";
	}
}
