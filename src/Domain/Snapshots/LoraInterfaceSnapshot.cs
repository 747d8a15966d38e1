/*
 * Immutable record of one LoRa interface: its id and slot number, the nested device snapshot, the
 * radio and activation settings, and the address, key and identifier strings. Region, data rate
 * and activation type are held as plain integers, and every key and identifier is kept as text.
 */
namespace Jalmenex.InterfaceLora.Domain.Snapshots;

public sealed class LoraInterfaceSnapshot {
	public LoraInterfaceSnapshot(
		Guid uniqueId,
		int slotNumber,
		LoraDeviceSnapshot device,
		int region,
		int dataRate,
		bool adaptiveMode,
		bool notifyOnPowerFail,
		ushort timeout,
		int activationType,
		string deviceAddress,
		string networkSessionKey,
		string applicationSessionKey,
		string applicationId,
		string deviceId,
		string encryptingKey) {
		// Arguments are stored exactly as passed; nothing here checks their ranges, formats or
		// nullness.
		UniqueId = uniqueId;
		SlotNumber = slotNumber;
		Device = device;
		Region = region;
		DataRate = dataRate;
		AdaptiveMode = adaptiveMode;
		NotifyOnPowerFail = notifyOnPowerFail;
		Timeout = timeout;
		ActivationType = activationType;
		DeviceAddress = deviceAddress;
		NetworkSessionKey = networkSessionKey;
		ApplicationSessionKey = applicationSessionKey;
		ApplicationId = applicationId;
		DeviceId = deviceId;
		EncryptingKey = encryptingKey;
	}

	public Guid UniqueId { get; }
	public int SlotNumber { get; }
	public LoraDeviceSnapshot Device { get; }
	public int Region { get; }
	public int DataRate { get; }
	public bool AdaptiveMode { get; }
	public bool NotifyOnPowerFail { get; }
	public ushort Timeout { get; }
	public int ActivationType { get; }
	public string DeviceAddress { get; }
	public string NetworkSessionKey { get; }
	public string ApplicationSessionKey { get; }
	public string ApplicationId { get; }
	public string DeviceId { get; }
	public string EncryptingKey { get; }
}
