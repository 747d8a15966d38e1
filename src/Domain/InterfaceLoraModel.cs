/*
 * Represents one LoRa interface in a relay slot and moves its network settings between three
 * forms: a snapshot, a NetParameters object, and a flat list of editable parameters.
 * GetDeviceParameters builds that list through a parameter factory and records every parameter it
 * creates in two caches. UpdateByParameters later reads the user-edited values back from the same
 * caches into NetworkParameters. Because of this, the parameter sequence must be enumerated before
 * any update; otherwise each lookup misses and produces an error line. CreateSnapshot mirrors the
 * snapshot constructor field for field.
 */
using Jalmenex.ExternalInterfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Jalmenex.InterfaceLora.Domain.Snapshots;
using Jalmenex.InterfaceLora.Properties;
using Jalmenex.ProgrammableRelay;
using Jalmenex.ProgrammableRelay.Interfaces;
using Jalmenex.ProgrammableRelay.Series200;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.ProgrammableRelay.LowLevelStructures.MasterModbusStructures;

namespace Jalmenex.InterfaceLora.Domain
{
	public sealed class InterfaceLoraModel : IModelInfo, IModbusProtocolInterfaceInfo
	{
		/// <summary>
		/// Maps a parameter name to the single-value parameter created for it in the last
		/// enumeration of GetDeviceParameters, so UpdateByParameters can read edited values back.
		/// </summary>
		private readonly Dictionary<string, IParameter> _cachedParameters;
		/// <summary>
		/// Maps a parameter name to its 8-character chunk parameters, in index order, so
		/// CompositeUpdate can join them back into one string.
		/// </summary>
		private readonly Dictionary<string, List<IParameter>> _cachedCompositeParameters;
		private readonly INodeContainerFactory _nodeContainerFactory;
		private readonly IList<IModelInfo> _devices;
		/// <summary>
		/// Reported to the device as the buffer size parameter. In the snapshot constructor it is
		/// also the length of the register range given to the device.
		/// </summary>
		private readonly int _bufferMaxSize;

		internal NetParameters NetworkParameters { get; }

		public bool CanChangeNotifyOnPowerFail { get; }

		/// <summary>
		/// Создание без устройства.
		/// </summary>
		internal InterfaceLoraModel(int slotNumber, bool canChangeNotifyOnPowerFail, int bufferMaxSize,
			INodeContainerFactory interfaceNodeContainerFactory, NetParameters networkParameters)
		{
			_bufferMaxSize = bufferMaxSize;
			_nodeContainerFactory = interfaceNodeContainerFactory;
			NetworkParameters = networkParameters;
			SlotNumber = slotNumber;
			CanChangeNotifyOnPowerFail = canChangeNotifyOnPowerFail;
			_devices = new List<IModelInfo>();
			_cachedParameters = new Dictionary<string, IParameter>();
			_cachedCompositeParameters = new Dictionary<string, List<IParameter>>();
			// A new identity is created here; the snapshot constructor instead restores the stored
			// one.
			UniqueId = Guid.NewGuid();
		}

		/// <summary>
		/// Restores an interface from a snapshot and attaches exactly one LoraDeviceModel built
		/// from the snapshot's device. The integer fields are cast back to their enums without
		/// range checks.
		/// </summary>
		public InterfaceLoraModel(LoraInterfaceSnapshot snapshot, LoraInterfaceDescription interfaceDescription,
			INodeContainerFactory nodeContainerFactory, INodeContainerFactory deviceNodeContainerFactory)
		{
			_bufferMaxSize = interfaceDescription.BufferMaxSize;
			_nodeContainerFactory = nodeContainerFactory;
			NetworkParameters = new NetParameters()
			{
				ActivationType = (ActivationType)snapshot.ActivationType,
				AdaptiveMode = snapshot.AdaptiveMode,
				ApplicationId = snapshot.ApplicationId,
				ApplicationSessionKey = snapshot.ApplicationSessionKey,
				DataRate = (SpreadingFactor)snapshot.DataRate,
				DeviceAddress = snapshot.DeviceAddress,
				DeviceId = snapshot.DeviceId,
				EncryptingKey = snapshot.EncryptingKey,
				NetworkSessionKey = snapshot.NetworkSessionKey,
				NotifyOnPowerFail = snapshot.NotifyOnPowerFail,
				Region = (RegionIdentifier)snapshot.Region,
				Timeout = snapshot.Timeout
			};
			SlotNumber = snapshot.SlotNumber;
			UniqueId = snapshot.UniqueId;
			CanChangeNotifyOnPowerFail = interfaceDescription.CanNotifyOnPowerLoss;
			_cachedParameters = new Dictionary<string, IParameter>();
			_cachedCompositeParameters = new Dictionary<string, List<IParameter>>();
			// The device receives this instance while the constructor is still running;
			// NetworkParameters, SlotNumber and UniqueId are already set by this point.
			_devices = new List<IModelInfo>
			{
				new LoraDeviceModel(snapshot.Device, this, deviceNodeContainerFactory,
					new RegisterAddressRange((uint) interfaceDescription.BufferStartAddress,
						(uint) interfaceDescription.BufferMaxSize), (uint)interfaceDescription.NetAddress, 
					(uint)interfaceDescription.BaseRegisterAddress)
			};
		}

		/// <summary>
		/// Stores the enums as ints so the snapshot constructor can cast them back. First throws
		/// when no LoraDeviceModel is present, as with an instance from the device-less
		/// constructor.
		/// </summary>
		public LoraInterfaceSnapshot CreateSnapshot()
		{
			return new LoraInterfaceSnapshot(
				UniqueId,
				SlotNumber,
				_devices.OfType<LoraDeviceModel>().First().CreateSnapshot(),
				(int) NetworkParameters.Region,
				(int) NetworkParameters.DataRate,
				NetworkParameters.AdaptiveMode,
				NetworkParameters.NotifyOnPowerFail,
				NetworkParameters.Timeout,
				(int) NetworkParameters.ActivationType,
				NetworkParameters.DeviceAddress,
				NetworkParameters.NetworkSessionKey,
				NetworkParameters.ApplicationSessionKey,
				NetworkParameters.ApplicationId,
				NetworkParameters.DeviceId,
				NetworkParameters.EncryptingKey
			);
		}

		public bool IsModified
		{
			// The modified flag lives on NetworkParameters, so marking either object marks both.
			get => NetworkParameters.IsModified; 
			set => NetworkParameters.IsModified = value;
		}

		public IModelInfo ParentModelInfo { get; }
		#region Реализация интрефейса IModelInfo

		public INodeContainer CreateNodeContainer(IModuleHost host)
		{
			return _nodeContainerFactory.CreateNodeContainer(this, host);
		}

		public IList<IModelInfo> GetModelChildren()
		{
			return _devices;
		}
		#endregion
		#region Создание и обновления нагрузок
		/// <summary>
		/// This is an iterator, so the caches are cleared and refilled only when enumeration
		/// begins, not when the method is called. A partial enumeration leaves partial caches. The
		/// caches are cleared first so that Dictionary.Add does not throw on a name left over from
		/// an earlier run.
		/// </summary>
		public IEnumerable<IParameter> GetDeviceParameters(IDeviceParameterFactory parameterFactory)
		{
			_cachedParameters.Clear();
			_cachedCompositeParameters.Clear();

			var activationTypeParam = CreateParameter((byte) NetworkParameters.ActivationType,
				InterfaceParameterName.ActivationType, Resources.ActivationType);
			yield return activationTypeParam;
			// Each key or identifier string becomes several parameters with the same name,
			// distinguished by chunk index.
			foreach (var param in CreateCompositeParameters(NetworkParameters.DeviceAddress, InterfaceParameterName.DevAddress, Resources.DevAddrDescription))
			{
				yield return param;
			}
			foreach (var param in CreateCompositeParameters(NetworkParameters.ApplicationSessionKey, InterfaceParameterName.AppSessionKey,Resources.AppSKeyDescription))
			{
				yield return param;
			}
			foreach (var param in CreateCompositeParameters(NetworkParameters.NetworkSessionKey, InterfaceParameterName.NetworkSessionKey,Resources.NwkSKeyDescription))
			{
				yield return param;
			}
			foreach (var param in CreateCompositeParameters(NetworkParameters.ApplicationId, InterfaceParameterName.ApplicationIdentifier, Resources.AppEUIDescription))
			{
				yield return param;
			}
			foreach (var param in CreateCompositeParameters(NetworkParameters.EncryptingKey, InterfaceParameterName.AppKey, Resources.AppKeyDescription))
			{
				yield return param;
			}
			foreach (var param in CreateCompositeParameters(NetworkParameters.DeviceId, InterfaceParameterName.DeviceIdentifier, Resources.DevEUIDescription))
			{
				yield return param;
			}
			// Booleans are sent as bytes: true becomes "1" and false becomes "0".
			var adaptiveModeParam = CreateParameter((byte) (NetworkParameters.AdaptiveMode ? 1 : 0), InterfaceParameterName.AdaptiveDataRate, Resources.AdaptiveMode);
			yield return adaptiveModeParam;

			var regionParam = CreateParameter((byte) NetworkParameters.Region, InterfaceParameterName.Region, Resources.Region);
			yield return regionParam;
			
			var dataRateParam = CreateParameter((byte) NetworkParameters.DataRate, InterfaceParameterName.DataRate, Resources.DataRate);
			yield return dataRateParam;
			
			var timeoutParam = CreateParameterUShort(NetworkParameters.Timeout, InterfaceParameterName.TimeOut, Resources.TimeoutDescription);
			yield return timeoutParam;

			// In the default unchecked context, a buffer size above 255 wraps; for example, 300
			// becomes 44.
			var bufferMaxSizeParam = CreateParameter((byte) _bufferMaxSize, InterfaceParameterName.BufferSize,Resources.BufferMaxSize);
			yield return bufferMaxSizeParam;
			
			var notifyOnPowerFailParam = CreateParameter((byte) (NetworkParameters.NotifyOnPowerFail ? 1 : 0), InterfaceParameterName.PowerFail, Resources.NotifyOnPowerFail);
			yield return notifyOnPowerFailParam;
			
			var slotNumberParam = CreateParameter((byte) SlotNumber, InterfaceParameterName.SlotNumber, string.Empty);
			yield return slotNumberParam;

			// These fixed values carry SlotNumber as their index, whereas the parameters above use
			// -1. Nothing in UpdateByParameters reads them back.
			var interfaceModeParam = CreateParameter(1, InterfaceParameterName.InterfaceMode, string.Empty, SlotNumber);
			yield return interfaceModeParam;

			var baudRateParam = CreateParameterUint(115200u, InterfaceParameterName.Speed, string.Empty, SlotNumber);
			yield return baudRateParam;

			var stopBitsParam = CreateParameter(1, InterfaceParameterName.StopBit, string.Empty, SlotNumber);
			yield return stopBitsParam;

			var parityParam = CreateParameter(0, InterfaceParameterName.Parity, string.Empty, SlotNumber);
			yield return parityParam;

			var dataBitsParam = CreateParameter(8, InterfaceParameterName.DataBits, string.Empty, SlotNumber);
			yield return dataBitsParam;

			var requestIntervalParam = CreateParameterUShort(10, InterfaceParameterName.RequestInterval, string.Empty, SlotNumber);
			yield return requestIntervalParam;

			var protocolParam = CreateParameter(0, InterfaceParameterName.Protocol, string.Empty, SlotNumber);
			yield return protocolParam;


			// Each helper stores the value as an invariant-culture string typed by the given CLR
			// type and caches the parameter under its name. The three helpers differ only in that
			// type.
			IParameter CreateParameter(byte value, string paramName, string description, int index = -1)
			{
				var param = parameterFactory.Create(paramName,
					typeof(byte), index, description, false);
				param.Value = value.ToString(CultureInfo.InvariantCulture);
				_cachedParameters.Add(paramName, param);
				return param;
			}

			IParameter CreateParameterUShort(ushort value, string paramName, string description, int index = -1)
			{
				var param = parameterFactory.Create(paramName,
					typeof(ushort), index, description, false);
				param.Value = value.ToString(CultureInfo.InvariantCulture);
				_cachedParameters.Add(paramName, param);
				return param;
			}

			IParameter CreateParameterUint(uint value, string paramName, string description, int index = -1)
			{
				var param = parameterFactory.Create(paramName,
					typeof(uint), index, description, false);
				param.Value = value.ToString(CultureInfo.InvariantCulture);
				_cachedParameters.Add(paramName, param);
				return param;
			}

			// Splits the string into consecutive 8-character chunks, one parameter per chunk, with
			// the chunk number as index. A 32-character key yields indexes 0 to 3. A 20-character
			// value yields two chunks and its last 4 characters are dropped. An empty string
			// yields no parameters and an empty cached list.
			IEnumerable<IParameter> CreateCompositeParameters(string value, string paramName, string description)
			{
				var partCounts = value.Length / 8;
				var paramList = new List<IParameter>();
				for (var i = 0; i < partCounts; i++)
				{
					var param = parameterFactory.Create(paramName, typeof(string), i, description, false);
					param.Value = value.Substring(i * 8, 8);
					paramList.Add(param);
					yield return param;
				}

				// This line runs only after the caller has enumerated every chunk, so the list is
				// cached only when all chunks were produced.
				_cachedCompositeParameters.Add(paramName, paramList);
			}
		}
		
		
		#endregion

		#region Интерфейс IModbusProtocolInterfaceInfo
		public Guid UniqueId { get; private init; }

		public ModbusMode ModbusMode => ModbusMode.Master;

		public int SlotNumber { get; set; }

		/// <summary>
		/// Returns a new array, so callers cannot change the device list through it.
		/// </summary>
		public IReadOnlyList<IModbusDeviceInfo> GetDeviceInfos()
		{
			return _devices.OfType<IModbusDeviceInfo>().ToArray();
		}

		public InterfaceType InterfaceType => InterfaceType.Additional;
		#endregion

		public override string ToString()
		{
			// SlotNumber is zero-based, but the text shows it one-based: slot 0 is shown as 1.
			return string.Format(Resources.InterfaceNodeText, Resources.InterfaceType, SlotNumber + 1);
		}

		/// <summary>
		/// Обновление параметров.
		/// </summary>
		/// <param name="error">Сообщение об ошибке.</param>
		internal void UpdateByParameters(out string error)
		{
			var errors = new StringBuilder();
			Update(InterfaceParameterName.ActivationType, Resources.ActivationType, value => NetworkParameters.ActivationType = (ActivationType) value);
			CompositeUpdate(InterfaceParameterName.DevAddress, Resources.DevAddrDescription, value => NetworkParameters.DeviceAddress = value);
			CompositeUpdate(InterfaceParameterName.AppSessionKey, Resources.AppSKeyDescription, value => NetworkParameters.ApplicationSessionKey = value);
			CompositeUpdate(InterfaceParameterName.NetworkSessionKey, Resources.NwkSKeyDescription, value => NetworkParameters.NetworkSessionKey = value);
			CompositeUpdate(InterfaceParameterName.ApplicationIdentifier, Resources.AppEUIDescription, value => NetworkParameters.ApplicationId = value);
			CompositeUpdate(InterfaceParameterName.AppKey, Resources.AppKeyDescription, value => NetworkParameters.EncryptingKey = value);
			CompositeUpdate(InterfaceParameterName.DeviceIdentifier, Resources.DevEUIDescription, value => NetworkParameters.DeviceId = value);
			
			// Any parsed byte other than 1, including 0 and 2, turns the flag off.
			Update(InterfaceParameterName.AdaptiveDataRate, Resources.AdaptiveMode, value => NetworkParameters.AdaptiveMode = value == 1);
			Update(InterfaceParameterName.Region, Resources.Region, value => NetworkParameters.Region = (RegionIdentifier) value);
			Update(InterfaceParameterName.DataRate, Resources.DataRate, value => NetworkParameters.DataRate = (SpreadingFactor) value);
			UpdateUShort(InterfaceParameterName.TimeOut, Resources.TimeoutDescription, value => NetworkParameters.Timeout = value);
			// The power-fail parameter was created as a byte but is parsed here as ushort, which
			// accepts the same text; only 1 turns the flag on.
			UpdateUShort(InterfaceParameterName.PowerFail, Resources.NotifyOnPowerFail, value => NetworkParameters.NotifyOnPowerFail = value == 1);
			// Обновление свойств значением параметра.
			void Update(string parameterKey, string description, Action<byte> updatePropertyValue)
			{
				// The parameter is missing, or its text is not a byte in the range 0 to 255, for
				// example "256". The property is left unchanged and the parameter, possibly null,
				// goes into the message.
				if (_cachedParameters.TryGetValue(parameterKey, out var parameter)
					&& byte.TryParse(parameter.Value, out var intValue))
				{
					updatePropertyValue(intValue);
				}
				else
				{
					errors.AppendLine(BuildReadingError(description, parameter));
				}
			}

			// Обновление свойств значение параметров.
			void UpdateUShort(string parameterKey, string parameterDescription, Action<ushort> updatePropertyValue)
			{
				if (_cachedParameters.TryGetValue(parameterKey, out var parameter)
					&& ushort.TryParse(parameter.Value, out var intValue))
				{
					updatePropertyValue(intValue);
				}
				else
				{
					errors.AppendLine(BuildReadingError(parameterDescription, parameter));
				}
			}
			
			void CompositeUpdate(string parameterKey, string description, Action<string> updatePropertyValue)
			{
				// The chunks are joined in list order without checking their length, so an edited
				// chunk that is longer or shorter than 8 characters changes the length of the
				// resulting key.
				if (_cachedCompositeParameters.TryGetValue(parameterKey, out var paramList))
				{
					var result = new StringBuilder();
					foreach (var param in paramList!)
					{
						result.Append(param.Value);
					}
					updatePropertyValue(result.ToString());
				}
				else
				{
					// The key is absent from the cache on this branch, so paramList is null and
					// the message carries no parameter error text.
					errors.AppendLine(BuildReadingError(description, paramList?.FirstOrDefault())); 
				}
			}
			
			error = errors.ToString();
		}

		/// <summary>
		/// Wraps the description in bold markup and appends the parameter's own error text, or
		/// nothing when the parameter or its error is null.
		/// </summary>
		internal static string BuildReadingError(string parameterName, IParameter? parameter)
		{
			return $"<b>{Resources.ParameterReadingError} {parameterName}.</b> {parameter?.Error ?? string.Empty}";
		}
	}
}
