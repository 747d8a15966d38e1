/*
 * Models one Modbus device reached through a LoRa interface module. It keeps polling settings, the
 * device's variable list and an optional variable that enables data transmission, and exposes them
 * through the Modbus device and model interfaces. State is saved and restored through
 * LoraDeviceSnapshot. When loading, the enable variable is restored in two stages: a placeholder
 * goes into the field first, and a deferred domain event reports the saved reference. Editing
 * polling settings is a round trip: GetDeviceParameters must be enumerated first to fill a cache
 * of parameter objects, and UpdateByParameters later reads the edited values back from that cache.
 */
using DomainTemplates;
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.General.Interfaces;
using Jalmenex.InterfaceLora.Domain.Snapshots;
using Jalmenex.InterfaceLora.Properties;
using Jalmenex.ProgrammableRelay;
using Jalmenex.ProgrammableRelay.Interfaces;
using Jalmenex.ProgrammableRelay.LowLevelStructures.MasterModbusStructures;
using Jalmenex.ProgrammableRelay.ModbusDefinitions;
using System.Globalization;
using System.Text;

namespace Jalmenex.InterfaceLora.Domain
{
    internal class LoraDeviceModel: IModelInfo,
        IModbusDeviceInfo,
        IModbusDevice,
        IVariableDescriptorContainer
    {
        /// <summary>
        /// Defaults for a new device; the snapshot constructor overwrites all three with saved
        /// values.
        /// </summary>
        private uint _pollingTime = 100u;
        private uint _timeout = 100u;
        private uint _attempts = 2u;

        /// <summary>
        /// Reported as the BaseRegisterAddress parameter; it is not stored in the snapshot, so both
        /// constructors take it from the caller.
        /// </summary>
        private readonly uint _baseRegisterAddress;

        private readonly INodeContainerFactory _nodeContainerFactory;
        private readonly List<LoraVariableModel> _variables;
        /// <summary>
        /// Holds the Attempts, Period and Timeout parameter objects from the last
        /// GetDeviceParameters enumeration, keyed by DeviceParameterName; UpdateByParameters reads
        /// them back.
        /// </summary>
        private readonly Dictionary<string, IParameter> _cachedParameters;

        /// <summary>
        /// After a snapshot load this may hold a NotResolvedVariableDescriptor, whose members all
        /// throw, so the members below that read this field fail until the placeholder is replaced.
        /// </summary>
        private IVariableDescriptor? _startDataTransmissionVariable;

        /// <summary>
        /// Конструктор, выполняющий полную инициализацию.
        /// </summary>
        public LoraDeviceModel(
            IModelInfo parentModel,
            INodeContainerFactory nodeContainerFactory,
            RegisterAddressRange registerAddressRange,
            uint deviceAddress,
            uint baseRegisterAddress)
        {
            ParentModelInfo = parentModel;
            _nodeContainerFactory = nodeContainerFactory;
            _variables = new List<LoraVariableModel>();
            _cachedParameters = new Dictionary<string, IParameter>();
            RegisterAddressRange = registerAddressRange;
            // A fresh identity is generated here; only the snapshot constructor keeps an existing
            // one.
            UniqueId = Guid.NewGuid();
            Address = deviceAddress;
            _baseRegisterAddress = baseRegisterAddress;
        }

        /// <summary>
        /// Конструктор, использущий снимок состояния. Осуществляет неполную инициализацию.
        /// </summary>
        public LoraDeviceModel(
            LoraDeviceSnapshot snapshot,
            IModelInfo parentModel,
            INodeContainerFactory nodeContainerFactory,
            RegisterAddressRange registerAddressRange,
            uint deviceAddress,
            uint baseRegisterAddress)
        {
            UniqueId = snapshot.UniqueId;
            ParentModelInfo = parentModel;
            RegisterAddressRange = registerAddressRange;
            Address = deviceAddress;
            _nodeContainerFactory = nodeContainerFactory;
            _cachedParameters = new Dictionary<string, IParameter>();
            // Variables are rebuilt with this instance as their owning device, so each restored
            // LoraVariableModel points back here.
            _variables = snapshot.Variables
                .Select(item => new LoraVariableModel(item, this))
                .ToList();

            _pollingTime = snapshot.PollingTime;
            _timeout = snapshot.Timeout;
            _attempts = snapshot.Attempts;
            _baseRegisterAddress = baseRegisterAddress;
            // Guid.Empty in the snapshot means no enable variable was saved, and the field then
            // stays null.
            if (snapshot.StartDataTransmissionVariableId != Guid.Empty)
            {
                // The real descriptor can't be looked up yet, so a placeholder marks the field as
                // set. Until it is replaced, StartDataTransmissionVariable,
                // GetVariableDescriptors, GetEnablePollingRealVariable and CreateSnapshot throw,
                // since each reads IsEmpty or UniqueId. The setter throws too, because it first
                // calls RemoveVariableReferenceByPropertyName on the current value.
                _startDataTransmissionVariable = new NotResolvedVariableDescriptor();
                // The event carries the saved variable id, this object, the runtime handle of the
                // private field found by reflection, and a reference naming the public property.
                // If the field lookup fails, the default handle makes the event's constructor
                // throw ArgumentNullException when the event is created.
                DomainEvents.RaiseWithDeferredCreation(() => new ReferenceToVariableDiscoveredEvent(
                    snapshot.StartDataTransmissionVariableId,
                    this,
                    typeof(LoraDeviceModel)
                        .GetField(
                            nameof(_startDataTransmissionVariable),
                            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        ?.FieldHandle ?? default(RuntimeFieldHandle),
                    new VariableReferenceFromDevice(this, nameof(StartDataTransmissionVariable))));
            }
        }

        /// <summary>
        /// Создаёт снимок состояния, сохраняющий данные устройства в контролере.
        /// </summary>
        public LoraDeviceSnapshot CreateSnapshot()
        {
            // Writes Guid.Empty when no enable variable is set, which the snapshot constructor
            // reads back as none; the register range, device address and base address are not part
            // of the snapshot.
            return new LoraDeviceSnapshot(
                UniqueId,
                _pollingTime,
                _timeout,
                _attempts,
                _variables.Select(item => item.CreateSnapshot()).ToArray(),
                _startDataTransmissionVariable?.UniqueId ?? Guid.Empty);
        }

        internal uint PollingTime
        {
            get { return _pollingTime; }
            set
            {
                // An equal value leaves IsModified untouched, so only real changes mark the
                // device; Timeout and Attempts follow the same rule.
                if (_pollingTime == value)
                {
                    return;
                }

                _pollingTime = value;
                IsModified = true;
            }
        }

        internal uint Timeout
        {
            get { return _timeout; }
            set
            {
                if (_timeout == value)
                {
                    return;
                }

                _timeout = value;
                IsModified = true;
            }
        }

        internal uint Attempts
        {
            get { return _attempts; }
            set
            {
                if (_attempts == value)
                {
                    return;
                }

                _attempts = value;
                IsModified = true;
            }
        }

        internal IList<LoraVariableModel> Variables => _variables;

        /// <summary>
        /// Содержит информацию о диапазоне регистров, относящихся к устройству.
        /// </summary>
        internal RegisterAddressRange RegisterAddressRange { get; }

        /// <summary>
        /// Empty descriptors are reported as null, so callers get either a usable descriptor or
        /// null.
        /// </summary>
        internal IVariableDescriptor? StartDataTransmissionVariable
        {
            get
            {
                if (_startDataTransmissionVariable != null && !_startDataTransmissionVariable.IsEmpty)
                {
                    return _startDataTransmissionVariable;
                }

                return null;
            }

            set
            {
                // This is a reference comparison, so assigning the current descriptor again does
                // not re-register the reference.
                if (_startDataTransmissionVariable == value)
                {
                    return;
                }

                // Removes this device's reference, stored under the property name, from the
                // previous descriptor, then registers a new reference on the new one; assigning
                // null only removes.
                _startDataTransmissionVariable?.RemoveVariableReferenceByPropertyName(this, nameof(StartDataTransmissionVariable));
                _startDataTransmissionVariable = value;
                if (value != null)
                {
                    _startDataTransmissionVariable?.AddVariableReference(
                        new VariableReferenceFromDevice(
                            this,
                            nameof(StartDataTransmissionVariable)));
                }
            }
        }

        /// <summary>
        /// Set by the polling, timeout and attempts setters on an actual change; nothing in this
        /// class clears it.
        /// </summary>
        public bool IsModified { get; set; }

        public IModelInfo ParentModelInfo { get; }

        public INodeContainer CreateNodeContainer(IModuleHost host)
        {
            return _nodeContainerFactory.CreateNodeContainer(this, host);
        }

        public IList<IModelInfo> GetModelChildren()
        {
            // A device has no child models; its variables are exposed through GetModbusVariables
            // and GetDeviceVariables instead.
            return new IModelInfo[0];
        }

        public IEnumerable<IParameter> GetDeviceParameters(IDeviceParameterFactory parameterFactory)
        {
            // This is an iterator body, so the cache is cleared only when enumeration starts, and
            // each entry is added just before its parameter is yielded. A caller that stops early
            // leaves later entries missing, and UpdateByParameters then reports them as errors.
            _cachedParameters.Clear();

            var slotNumber = GetSlotNumber();
            // The base index is this device's position among the parent's children;
            // ArgumentException is thrown if the parent does not list this device.
            var index = ParentModelInfo.GetModelChildren().IndexOf(this);

            if (index < 0)
            {
                throw new ArgumentException(Resources.DeviceModelNotFound);
            }

            // Each slot owns 16 indices, e.g. the device at position 3 on slot 2 gets 3 + 16 * 2 =
            // 35.
            index += (16 * slotNumber);

            // The address and base address parameters are shown but not cached, so
            // UpdateByParameters never reads them back.
            var addressParameter = parameterFactory.Create(DeviceParameterName.Address, typeof(byte), index, null, false);
            addressParameter.Value = ((byte)Address).ToString(CultureInfo.InvariantCulture);
            yield return addressParameter;

            // Unlike the other parameters, this one is created with index -1 rather than the
            // device's computed index.
            var baseAddressParameter = parameterFactory.Create(DeviceParameterName.BaseRegisterAddress, typeof(ushort), -1, null, false);
            baseAddressParameter.Value = _baseRegisterAddress
                .ToString(CultureInfo.InvariantCulture);
            yield return baseAddressParameter;

            var tryCountParameter = parameterFactory.Create(
                DeviceParameterName.Attempts,
                typeof(byte),
                index,
                Resources.TryCountDescription,
                false);
            // Shown as a byte, but UpdateByParameters parses it back as uint.
            tryCountParameter.Value = ((byte)(Attempts)).ToString(CultureInfo.InvariantCulture);
            _cachedParameters.Add(DeviceParameterName.Attempts, tryCountParameter);
            yield return tryCountParameter;

            var pollingTimeParameter = parameterFactory.Create(
                DeviceParameterName.Period,
                typeof(uint),
                index,
                Resources.PollingTimeDescription,
                false);
            pollingTimeParameter.Value = PollingTime.ToString(CultureInfo.InvariantCulture);
            _cachedParameters.Add(DeviceParameterName.Period, pollingTimeParameter);
            yield return pollingTimeParameter;

            var timeoutParameter = parameterFactory.Create(
                DeviceParameterName.Timeout,
                typeof(uint),
                index,
                Resources.TimeoutDescription,
                false);
            timeoutParameter.Value = Timeout.ToString(CultureInfo.InvariantCulture);
            _cachedParameters.Add(DeviceParameterName.Timeout, timeoutParameter);
            yield return timeoutParameter;
        }

        public string Name => Resources.InterfaceType;

        /// <summary>
        /// Fixed Modbus settings for this device type: register order flag off, byte order flag on,
        /// no group requests, and a registers-per-request count of zero.
        /// </summary>
        public bool IsElderRegForward => false;

        public bool IsElderByteForward => true;

        public bool UseGroupRequests => false;

        public ushort RegistersPerRequestCount => 0;

        public Rs485Protocol GetProtocol()
        {
            return Rs485Protocol.Rs485PrMaster;
        }

        public IEnumerable<IModbusVariableInfo> GetModbusVariables()
        {
            // Returns the live variable list itself, as GetDeviceVariables does, so later changes
            // to the list show through.
            return _variables;
        }

        public IRealVariable? GetStatusRealVariable(ISeries200BuilderFacade builderFacade)
        {
            return null;
        }

        public IRealVariable? GetEnablePollingRealVariable(ISeries200BuilderFacade builderFacade)
        {
            // Returns null while no enable variable is set; otherwise the builder facade resolves
            // it by its id.
            if (_startDataTransmissionVariable == null || _startDataTransmissionVariable.IsEmpty)
            {
                return null;
            }

            return builderFacade.GetVariable(_startDataTransmissionVariable.UniqueId);
        }

        public IModbusProtocolInterfaceInfo GetInterfaceModel()
        {
            return (ParentModelInfo as IModbusProtocolInterfaceInfo)!;
        }

        public Guid UniqueId { get; }

        public Rs485Mode Mode => Rs485Mode.ModeRtu;

        public uint Address { get; }

        public int GetSlotNumber()
        {
            // Throws InvalidOperationException when the parent is not a Modbus protocol interface,
            // which in turn makes GetDeviceParameters throw.
            if (ParentModelInfo is not IModbusProtocolInterfaceInfo parentModbusProtocolInterfaceInfo)
            {
                throw new InvalidOperationException();
            }

            return parentModbusProtocolInterfaceInfo.SlotNumber;
        }

        public Jalmenex.ProgrammableRelay.InterfaceType GetInterfaceType()
        {
            return Jalmenex.ProgrammableRelay.InterfaceType.It485Lora;
        }

        public string GetGroupName()
        {
            // The group name is the device's UniqueId in string form.
            return UniqueId.ToString();
        }

        public IEnumerable<IModbusDeviceVariable> GetDeviceVariables()
        {
            return _variables;
        }

        public void AddVariableModel(IModbusDeviceVariable variableModel)
        {
            // Other IModbusDeviceVariable implementations are ignored without error, and
            // RemoveVariableModel behaves the same way.
            if (variableModel is LoraVariableModel loraVariableModel)
            {
                _variables.Add(loraVariableModel);
            }
        }

        public void RemoveVariableModel(IModbusDeviceVariable variableModel)
        {
            if (variableModel is LoraVariableModel loraVariableModel)
            {
                _variables.Remove(loraVariableModel);
            }
        }

        public IEnumerable<IVariableDescriptor> GetVariableDescriptors()
        {
            // Yields at most one descriptor, and none while the enable variable is unset or empty.
            if (_startDataTransmissionVariable != null && !_startDataTransmissionVariable.IsEmpty)
            {
                yield return _startDataTransmissionVariable;
            }
        }

        public void SetVariableDescriptor(string? propertyName, IVariableDescriptor variableDescriptor)
        {
            // Only StartDataTransmissionVariable can be set by name; any other name, including
            // null, throws NotSupportedException.
            if (!string.Equals(propertyName, nameof(StartDataTransmissionVariable)))
            {
                throw new NotSupportedException();
            }

            // Goes through the property setter so the reference bookkeeping on old and new
            // descriptors runs.
            StartDataTransmissionVariable = variableDescriptor;
        }

        /// <summary>
        /// Call this only after GetDeviceParameters has been fully enumerated and its values
        /// edited. Each valid value passes through its property setter, and error gets one line per
        /// failed parameter, staying empty when all three succeed.
        /// </summary>
        internal void UpdateByParameters(out string error)
        {
            var errors = new StringBuilder();
            UpdateProperty(
                DeviceParameterName.Attempts,
                Resources.TryCountDescription,
                value => Attempts = value);
            UpdateProperty(
                DeviceParameterName.Period,
                Resources.PollingTimeDescription,
                value => PollingTime = value);
            UpdateProperty(
                DeviceParameterName.Timeout,
                Resources.TimeoutDescription,
                value => Timeout = value);
            error = errors.ToString();

            void UpdateProperty(string parameterKey, string parameterDescription, Action<uint> updatePropertyValue)
            {
                // The error line is reached when the key is missing from the cache (parameter is
                // then null) or when its Value does not parse as uint, e.g. "abc" or "-5".
                if (_cachedParameters.TryGetValue(parameterKey, out var parameter))
                {
                    if (uint.TryParse(parameter.Value, out var value))
                    {
                        updatePropertyValue.Invoke(value);
                        return;
                    }
                }

                errors.AppendLine(GenerateError(parameterDescription, parameter));
            }
        }

        internal static string GenerateError(string parameterName, IParameter? parameter)
        {
            // Produces a bold heading with the parameter description, followed by the parameter's
            // own Error text, or by nothing when the parameter or its Error is null.
            return $"<b>{Resources.ParameterReadingError} {parameterName}.</b> {parameter?.Error ?? string.Empty}";
        }
    }
}
