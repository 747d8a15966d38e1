// Stand-in for the host program's Jalmenex.ProgrammableRelay assembly, which is not to be had:
// the relay API types that the plug-in calls or implements, written from their callers.
using DomainTemplates;
using Jalmenex.ProgrammableRelay.Interfaces;
using Jalmenex.ProgrammableRelay.LowLevelStructures.MasterModbusStructures;
using Jalmenex.ProgrammableRelay.ModbusDefinitions;

namespace Jalmenex.ProgrammableRelay {
	/// <summary>Types of the relay's variables.</summary>
	public enum VariableType {
		VT_BOOL,
		VT_INT,
		VT_FLOAT,
		VT_SHORT
	}

	/// <summary>Modbus read functions by their codes.</summary>
	public enum Rs485ReadFunction : byte {
		Rs485rf_0x00 = 0x00,
		Rs485rf_0x03 = 0x03
	}

	/// <summary>Modbus write functions by their codes.</summary>
	public enum Rs485WriteFunction : byte {
		Rs485wfNone = 0x00,
		PresetSingleRegister = 0x06
	}

	public enum InterfaceType {
		Additional,
		It485Lora
	}

	public enum ReferenceToDocumentType {
		Interface
	}

	public enum ReferenceAction {
		NavigateAndClear
	}

	/// <summary>A variable of the built relay program.</summary>
	public interface IRealVariable {
	}

	/// <summary>A project variable that others may refer to.</summary>
	public interface IVariableDescriptor {
		string NameVariable { get; }

		Guid UniqueId { get; }

		Guid OwnerUniqueId { get; }

		VariableType TypeVariable { get; }

		bool IsEmpty { get; }

		bool IsUsedInProject { get; }

		void AddVariableReference(BaseReferenceToVariableDescriptor referenceToVariableDescriptor);

		int RemoveExternalReference(object target);

		void RemoveVariableReferenceByPropertyName(object target, string propertyName);

		void RemoveAllVariableReferences(object target);

		void RemoveVariableReference(BaseReferenceToVariableDescriptor reference);

		IEnumerable<BaseReferenceToVariableDescriptor> GetReferences();

		BaseReferenceToVariableDescriptor? FindReferenceByTarget(object target);
	}

	/// <summary>A reference to a variable, kept by the variable's descriptor.</summary>
	public abstract class BaseReferenceToVariableDescriptor {
		protected BaseReferenceToVariableDescriptor(ReferenceToDocumentType documentType, ReferenceAction action) {
		}

		public abstract void ClearReference();

		public abstract string GetPath();

		public abstract bool EqualsTarget(object target);
	}

	/// <summary>A reference held by a property of its target.</summary>
	public abstract class BaseVariableReferenceFromProperty : BaseReferenceToVariableDescriptor {
		protected BaseVariableReferenceFromProperty(string propertyName, ReferenceToDocumentType documentType, ReferenceAction action)
			: base(documentType, action) {
			PropertyName = propertyName;
		}

		public string PropertyName { get; }
	}

	/// <summary>A variable as the relay program build reads it.</summary>
	public interface IModbusVariableInfo {
		Guid VariableId { get; }

		string Name { get; }

		uint Bit { get; }

		IVariableDescriptor? StartReadingVariableDescriptor { get; }

		IVariableDescriptor? StartWritingVariableDescriptor { get; }

		IVariableDescriptor? RwStatusVariableDescriptor { get; }

		bool WritedVariableToChanged { get; }

		int GetRegisterCount();

		byte GetReadFunction();

		byte GetWriteFunction();

		uint GetRegisterNumber();

		VariableType GetRealVariableType();
	}
}

namespace Jalmenex.ProgrammableRelay.Interfaces {
	/// <summary>An interface module as the relay program build reads it.</summary>
	public interface IModbusProtocolInterfaceInfo {
		Guid UniqueId { get; }

		ModbusMode ModbusMode { get; }

		int SlotNumber { get; }

		InterfaceType InterfaceType { get; }

		IReadOnlyList<IModbusDeviceInfo> GetDeviceInfos();
	}

	/// <summary>A Modbus device as the relay program build reads it.</summary>
	public interface IModbusDeviceInfo {
		Guid UniqueId { get; }

		string Name { get; }

		bool IsElderRegForward { get; }

		bool IsElderByteForward { get; }

		bool UseGroupRequests { get; }

		ushort RegistersPerRequestCount { get; }

		Rs485Mode Mode { get; }

		uint Address { get; }

		Rs485Protocol GetProtocol();

		IEnumerable<IModbusVariableInfo> GetModbusVariables();

		IRealVariable? GetStatusRealVariable(ISeries200BuilderFacade builderFacade);

		IRealVariable? GetEnablePollingRealVariable(ISeries200BuilderFacade builderFacade);

		IModbusProtocolInterfaceInfo GetInterfaceModel();

		int GetSlotNumber();

		InterfaceType GetInterfaceType();

		string GetGroupName();
	}

	/// <summary>Something that holds references to variables under property names.</summary>
	public interface IVariableDescriptorContainer {
		IEnumerable<IVariableDescriptor> GetVariableDescriptors();

		void SetVariableDescriptor(string? propertyName, IVariableDescriptor variableDescriptor);
	}

	/// <summary>The relay program builder as a device sees it.</summary>
	public interface ISeries200BuilderFacade {
		IRealVariable? GetVariable(Guid variableId);
	}
}

namespace Jalmenex.ProgrammableRelay.ModbusDefinitions {
	public enum Rs485Protocol {
		Rs485PrMaster
	}
}

namespace Jalmenex.ProgrammableRelay.LowLevelStructures.MasterModbusStructures {
	public enum ModbusMode {
		Master
	}

	public enum Rs485Mode {
		ModeRtu
	}
}

namespace Jalmenex.ProgrammableRelay.LowLevelStructures.ProjectStructures {
	/// <summary>The relay program being built.</summary>
	public sealed class ProgramCode {
	}
}

namespace Jalmenex.ProgrammableRelay.Events {
	/// <summary>Raised when a variable that other documents may show was renamed.</summary>
	public sealed class RemoteVariableNameChangedEvent : DomainEvent {
		public RemoteVariableNameChangedEvent(Guid variableId, Guid remoteVariableId) {
			VariableId = variableId;
			RemoteVariableId = remoteVariableId;
		}

		public Guid VariableId { get; }

		public Guid RemoteVariableId { get; }
	}

	/// <summary>Raised when the type of such a variable changed.</summary>
	public sealed class RemoteVariableTypeChangedEvent : DomainEvent {
		public RemoteVariableTypeChangedEvent(Guid variableId, Guid remoteVariableId, VariableType oldType, VariableType newType) {
			VariableId = variableId;
			RemoteVariableId = remoteVariableId;
			OldType = oldType;
			NewType = newType;
		}

		public Guid VariableId { get; }

		public Guid RemoteVariableId { get; }

		public VariableType OldType { get; }

		public VariableType NewType { get; }
	}
}

namespace Jalmenex.ProgrammableRelay.Properties {
	/// <summary>The relay's texts: the type names shown for bool, integer and float.</summary>
	public static class Resources {
		public static string String3 => "BOOL";

		public static string String4 => "INT";

		public static string String5 => "FLOAT";
	}
}

namespace Jalmenex.ProgrammableRelay.Series200 {
	/// <summary>Describes an interface module that the relay can take.</summary>
	public class BaseInterfaceDescription {
		public bool HasFixedSlotNumber { get; set; }
	}

	/// <summary>Describes the LoRa interface module of a relay.</summary>
	public class LoraInterfaceDescription : BaseInterfaceDescription {
		public int BufferStartAddress { get; set; }

		public int BufferMaxSize { get; set; }

		public int NetAddress { get; set; }

		public int BaseRegisterAddress { get; set; }

		public int FixedSlotNumber { get; set; }

		public bool CanNotifyOnPowerLoss { get; set; }

		public bool CanAdd { get; set; }

		public bool CanRemove { get; set; }

		public bool ShouldAddByDefault { get; set; }
	}
}
