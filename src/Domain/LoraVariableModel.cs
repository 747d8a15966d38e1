/*
 * Models one register-mapped variable of a LoRa device: its register number, register count, value
 * type, Modbus read and write functions, name and comment. It is saved and restored through
 * LoraVariableSnapshot and points back to its owning device through DeviceModelInfo. Unlike the
 * device model it keeps no IsModified flag; each effective change raises a project-wide
 * ProjectModifiedEvent, and name and type changes also raise their own remote-variable events. The
 * register count follows the type: the Type setter resets it, and only VT_INT variables accept a
 * different count afterwards.
 */
using DomainTemplates;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.InterfaceLora.Domain.Snapshots;
using Jalmenex.ProgrammableRelay;
using Jalmenex.ProgrammableRelay.Events;

namespace Jalmenex.InterfaceLora.Domain
{
    /// <summary>
    /// Объект данной модели преставляет собой переменную Lora модуля.
    /// </summary>
    internal sealed class LoraVariableModel:
        IModbusDeviceVariable,
        IModbusVariableInfo
    {
        private string _name;
        private uint _register;
        private int _registerCount;
        private VariableType _type;
        private Rs485ReadFunction _readFunction;
        private Rs485WriteFunction _writeFunction;
        private string _comment;

        /// <summary>
        /// Конструктор, выполняющий полную инициализацию.
        /// </summary>
        public LoraVariableModel(
            string name,
            uint register,
            IModbusDevice device)
        {
            _register = register;
            DeviceModelInfo = device;
            _name = name;
            _comment = string.Empty;
            // A new variable starts as a single-register VT_BOOL read using function 0x03, with no
            // write function and a fresh VariableId.
            _readFunction = Rs485ReadFunction.Rs485rf_0x03;
            _writeFunction = Rs485WriteFunction.Rs485wfNone;
            VariableId = Guid.NewGuid();
            _type = VariableType.VT_BOOL;
            _registerCount = 1;
        }

        /// <summary>
        /// Конструктор, использущий снимок состояния. Осуществляет неполную инициализацию.
        /// </summary>
        public LoraVariableModel(
            LoraVariableSnapshot snapshot,
            IModbusDevice device)
        {
            DeviceModelInfo = device;
            // Keeps the saved VariableId rather than generating a new one.
            VariableId = snapshot.VariableId;
            _name = snapshot.Name;
            _readFunction = snapshot.ReadFunction;
            _writeFunction = snapshot.WriteFunction;
            _register = snapshot.Register;
            _type = snapshot.Type;
            _registerCount = snapshot.RegisterCount;
            _comment = snapshot.Comment;
        }

        /// <summary>
        /// Создаёт снимок состояния, сохраняющий данные переменной в контролере.
        /// </summary>
        public LoraVariableSnapshot CreateSnapshot()
        {
            // Bit is not saved, so a restored variable starts with Bit at 0.
            return new LoraVariableSnapshot(
                _name,
                _register,
                _comment,
                _readFunction,
                _writeFunction,
                VariableId,
                _type,
                _registerCount);
        }

        /// <summary>
        /// Возвращает тип переменной (чтение/запись).
        /// </summary>
        internal VariableMode Mode => _readFunction == Rs485ReadFunction.Rs485rf_0x00 
            ? VariableMode.Write
            : VariableMode.Read;

        /// <summary>
        /// Задаёт количество регистров, соответствующих переменной.
        /// </summary>
        internal void SetRegisterCount(int registerCount)
        {
            // Only VT_INT variables can change their count. For other types the call is ignored
            // without error, and the count set by the Type setter stays.
            if (_type != VariableType.VT_INT)
            {
                return;
            }

            _registerCount = registerCount;
            NotifyOnModified();
        }

        /// <summary>
        /// Variables of this kind have no start-reading, start-writing or status descriptors of
        /// their own.
        /// </summary>
        public IVariableDescriptor? StartReadingVariableDescriptor => null;

        public IVariableDescriptor? StartWritingVariableDescriptor => null;

        public IVariableDescriptor? RwStatusVariableDescriptor => null;

        public bool WritedVariableToChanged => false;

        /// <summary>
        /// Возвращает количество регистров, соответствующих переменной.
        /// </summary>
        public int GetRegisterCount()
        {
            return _registerCount;
        }

        public byte GetReadFunction()
        {
            return (byte)_readFunction;
        }

        public byte GetWriteFunction()
        {
            return (byte)_writeFunction;
        }

        public uint GetRegisterNumber()
        {
            return _register;
        }

        public Guid VariableId { get; set; }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Culture-sensitive comparison; an equal name raises no events.
                if (string.Equals(_name, value, StringComparison.CurrentCulture))
                {
                    return;
                }

                _name = value;
                DomainEvents.Raise(new RemoteVariableNameChangedEvent(VariableId, VariableId));
                NotifyOnModified();
            }
        }

        public Jalmenex.ProgrammableRelay.Rs485ReadFunction ReadFunction
        {
            get
            {
                return _readFunction;
            }

            set
            {
                if (_readFunction == value)
                {
                    return;
                }

                _readFunction = value;
                NotifyOnModified();
            }
        }

        public Jalmenex.ProgrammableRelay.Rs485WriteFunction WriteFunction
        {
            get
            {
                return _writeFunction;
            }

            set
            {
                if (_writeFunction == value)
                {
                    return;
                }

                _writeFunction = value;
                NotifyOnModified();
            }
        }

        public Jalmenex.ProgrammableRelay.VariableType Type
        {
            get
            {
                return _type;
            }

            set
            {
                if (_type == value)
                {
                    return;
                }

                var oldValue = _type;
                _type = value;
                // Resets the count for the new type: VT_FLOAT takes 2 registers and every other
                // type 1. So switching from VT_FLOAT to VT_INT gives one register, and
                // GetRealVariableType reports VT_SHORT until SetRegisterCount(2) is called.
                _registerCount = value == VariableType.VT_FLOAT ? 2 : 1;
                // The event carries both the previous and the new type.
                DomainEvents.Raise(new RemoteVariableTypeChangedEvent(VariableId, VariableId, oldValue, value));
                NotifyOnModified();
            }
        }

        public uint Register
        {
            get 
            {
                return _register;
            }

            set
            {
                if (_register == value)
                {
                    return;
                }

                _register = value;
                NotifyOnModified();
            }
        }

        /// <summary>
        /// A plain property: changing it raises no event, and neither Clone nor CreateSnapshot
        /// copies it.
        /// </summary>
        public uint Bit { get; set; }

        public string Comment
        {
            get
            {
                return _comment;
            }

            set
            {
                if (string.Equals(_comment, value, StringComparison.CurrentCulture))
                {
                    return;
                }

                _comment = value;
                NotifyOnModified();
            }
        }

        public IModbusDevice DeviceModelInfo { get; set; }

        public IModbusDeviceVariable Clone()
        {
            // The clone gets a new VariableId from the constructor. Type is assigned last, which
            // resets the register count, and SetRegisterCount then restores the original count for
            // VT_INT. Each copied value that differs from the constructor defaults raises its
            // setter's events.
            var clone = new LoraVariableModel(Name, _register, DeviceModelInfo)
            {
                Comment = Comment,
                ReadFunction = ReadFunction,
                WriteFunction = WriteFunction,
                Type = Type
            };

            clone.SetRegisterCount(_registerCount);
            return clone;
        }

        public VariableType GetRealVariableType()
        {
            // VT_INT stored over one register is reported as VT_SHORT and over two as VT_INT;
            // every other type is returned as stored.
            if (_type == VariableType.VT_INT)
            {
                if (GetRegisterCount() == 1)
                {
                    return VariableType.VT_SHORT;
                }
                else
                {
                    return VariableType.VT_INT;
                }
            }

            return _type;
        }

        /// <summary>
        /// Публикует событие об изменении модели.
        /// </summary>
        private static void NotifyOnModified()
        {
            // The event is static and carries no reference to the variable that changed.
            DomainEvents.Raise(new Jalmenex.ExternalInterfaces.DomainEvents.ProjectModifiedEvent());
        }
    }
}
