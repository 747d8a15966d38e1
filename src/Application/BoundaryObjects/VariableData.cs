using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.ProgrammableRelay;

namespace Jalmenex.InterfaceLora.Application.BoundaryObjects;

/// <summary>
/// Read-only copy of a variable's fields, handed from the application layer to the view.
/// </summary>
public sealed class VariableData {
	public VariableData(Guid variableId, string name, VariableType type, uint register, string comment) {
		VariableId = variableId;
		Name = name;
		Type = type;
		Register = register;
		Comment = comment;
	}

	public Guid VariableId { get; }
	public string Name { get; }
	public VariableType Type { get; }
	public uint Register { get; }
	public string Comment { get; }
}
