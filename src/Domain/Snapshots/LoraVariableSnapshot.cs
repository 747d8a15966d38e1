/*
 * Immutable record of one device variable: its name, comment, id, data type, starting register,
 * register count and read and write function codes.
 */
using Jalmenex.ProgrammableRelay;

namespace Jalmenex.InterfaceLora.Domain.Snapshots;

public sealed class LoraVariableSnapshot {
	public LoraVariableSnapshot(
		string name,
		uint register,
		string comment,
		Rs485ReadFunction readFunction,
		Rs485WriteFunction writeFunction,
		Guid variableId,
		VariableType type,
		int registerCount) {
		// Values are stored as passed; nothing checks that the register and register count fit the
		// device's address range.
		Name = name;
		Register = register;
		Comment = comment;
		ReadFunction = readFunction;
		WriteFunction = writeFunction;
		VariableId = variableId;
		Type = type;
		RegisterCount = registerCount;
	}

	public string Name { get; }
	public uint Register { get; }
	public string Comment { get; }
	public Rs485ReadFunction ReadFunction { get; }
	public Rs485WriteFunction WriteFunction { get; }
	public Guid VariableId { get; }
	public VariableType Type { get; }
	public int RegisterCount { get; }
}
