/*
 * Immutable record of a LoRa device's polling time, timeout and attempts, its variables as
 * LoraVariableSnapshot items and the id of the start-data-transmission variable. The constructor
 * stores each argument as given, keeping the caller's collection instance rather than a copy.
 */
namespace Jalmenex.InterfaceLora.Domain.Snapshots;

public sealed class LoraDeviceSnapshot {
	public LoraDeviceSnapshot(
		Guid uniqueId,
		uint pollingTime,
		uint timeout,
		uint attempts,
		IReadOnlyCollection<LoraVariableSnapshot> variables,
		Guid startDataTransmissionVariableId) {
		UniqueId = uniqueId;
		PollingTime = pollingTime;
		Timeout = timeout;
		Attempts = attempts;
		Variables = variables;
		StartDataTransmissionVariableId = startDataTransmissionVariableId;
	}

	public Guid UniqueId { get; }
	public uint PollingTime { get; }
	public uint Timeout { get; }
	public uint Attempts { get; }
	public IReadOnlyCollection<LoraVariableSnapshot> Variables { get; }
	public Guid StartDataTransmissionVariableId { get; }
}
