/*
 * Plugs the LoRa interface into the host. The constructor copies the description's addresses,
 * buffer sizes, slot settings and capability flags into fields, and the other members use them to
 * build models. CreateDefaultInterface picks a slot, creates an interface model and a
 * LoraDeviceModel over the buffer's register range, and registers both with the host's variable
 * collection controller. CreateNodeContainer takes an existing model, registers it and a new
 * device model the same way, builds the interface container and nests the device's tree node under
 * it. CreateModel only builds an interface model from a device's slot number.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Threading;
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.General;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Properties;
using Jalmenex.ProgrammableRelay.Series200;

namespace Jalmenex.InterfaceLora.Infrastructure.Details
{
    internal sealed class InterfaceLoraModule : IInterfaceModule
    {
        private readonly int _fixedSlotNumber;
        private readonly bool _canChangeNotifyOnPowerFail;
        private readonly uint _baseRegisterAddress;
        private readonly int _bufferStartAddress;
        private readonly int _bufferSize;
        private readonly uint _deviceAddress;
        private readonly IModuleInterfaceHost _host;
        private readonly INodeContainerFactory _interfaceNodeContainerFactory;
        private readonly INodeContainerFactory _deviceNodeContainerFactory;
        private readonly InterfaceLoraModelFactory _modelFactory;

        public InterfaceLoraModule(
            LoraInterfaceDescription interfaceDescription,
            IModuleInterfaceHost host,
            INodeContainerFactory nodeContainerFactory,
            INodeContainerFactory deviceNodeContainerFactory,
            InterfaceLoraModelFactory modelFactory)
        {
            _host = host;
            _interfaceNodeContainerFactory = nodeContainerFactory;
            _deviceNodeContainerFactory = deviceNodeContainerFactory;
            _modelFactory = modelFactory;
            _canChangeNotifyOnPowerFail = interfaceDescription.CanNotifyOnPowerLoss;
            // The base register address and the net address are cast to uint because
            // LoraDeviceModel receives them as uint. The slot number stays an int for
            // TryGetSlotNumber and is cast only for the FixedSlotNumber property.
            _baseRegisterAddress = (uint)interfaceDescription.BaseRegisterAddress;
            _bufferStartAddress = interfaceDescription.BufferStartAddress;
            _bufferSize = interfaceDescription.BufferMaxSize;
            _fixedSlotNumber = interfaceDescription.FixedSlotNumber;
            _deviceAddress = (uint)interfaceDescription.NetAddress;

            CanAdd = interfaceDescription.CanAdd;
            CanRemove = interfaceDescription.CanRemove;
            ShouldAddByDefault = interfaceDescription.ShouldAddByDefault;
            HasFixedSlotNumber = interfaceDescription.HasFixedSlotNumber;
            FixedSlotNumber = (uint)interfaceDescription.FixedSlotNumber;
        }

        public void Initialize(IModuleHost host)
        {
        }

        public INodeContainer CreateNodeContainer(IModelInfo model)
        {
            // The interface model is registered before the device model built on it, the same
            // order used in CreateDefaultInterface.
            var manager = _host.GetVariableCollectionController();
            manager.AddInterfaceInfo(model);

            var container = _interfaceNodeContainerFactory.CreateNodeContainer(model, _host);
            // The device model gets a RegisterAddressRange built from the buffer start address and
            // the buffer's maximum size, along with the device's net address and the base register
            // address.
            var deviceModel = new LoraDeviceModel(model, _deviceNodeContainerFactory, new RegisterAddressRange((uint)_bufferStartAddress, (uint)_bufferSize), _deviceAddress, _baseRegisterAddress);
            manager.AddDeviceInfo(deviceModel);

            // The device container is created through the device model, and only its tree node is
            // kept. That node becomes a child of the interface node, which is then expanded so the
            // device entry shows.
            var deviceTreeNode = deviceModel.CreateNodeContainer(_host).GetTreeNode();
            var interfaceTreeNode = container.GetTreeNode();
            interfaceTreeNode.Nodes.Add(deviceTreeNode);

            interfaceTreeNode.Expand();

            // The model is flagged as modified only after both models are registered and the nodes
            // are wired together.
            model.IsModified = true;
            return container;
        }

        public string GetTypeName() => Resources.InterfaceType;

        public Image GetIcon() => Resources.lora;

        public bool CanAdd { get; }

        public bool CanRemove { get; }

        public bool ShouldAddByDefault { get; }

        public bool HasFixedSlotNumber { get; }

        public uint FixedSlotNumber { get; }

        public void CreateDefaultInterface()
        {
            var manager = _host.GetVariableCollectionController();

            // The power-fail notification starts at the same value as the flag saying whether it
            // may be changed. An interface that cannot change it therefore starts with it off.
            var netParameters = new NetParameters()
            {
                NotifyOnPowerFail = _canChangeNotifyOnPowerFail
            };

            // When no slot can be obtained, the host shows the message and nothing is created or
            // registered.
            if (!TryGetSlotNumber(out int slotNumber, out string message))
            {
                _host.ShowMessage(message, icon: JalmenexSystemImages.Exclamation, owner: null);
                return;
            }


            var interfaceModel = _modelFactory.CreateModel(slotNumber, _canChangeNotifyOnPowerFail, _bufferSize, _interfaceNodeContainerFactory, netParameters);
            manager.AddInterfaceInfo(interfaceModel);

            var deviceModel = new LoraDeviceModel(interfaceModel, _deviceNodeContainerFactory, new RegisterAddressRange((uint)_bufferStartAddress, (uint)_bufferSize), _deviceAddress, _baseRegisterAddress);
            manager.AddDeviceInfo(deviceModel);
        }

        public IModelInfo CreateModel(Jalmenex.ExternalInterfaces.BoundaryObjects.DeviceInfo deviceInfo)
        { 
            var netParameters = new NetParameters()
            {
                NotifyOnPowerFail = _canChangeNotifyOnPowerFail
            };

            // Unlike CreateDefaultInterface, this registers nothing with the controller and builds
            // no device model. Only the slot number comes from deviceInfo.
            return _modelFactory.CreateModel(deviceInfo.SlotNumber, _canChangeNotifyOnPowerFail, _bufferSize, _interfaceNodeContainerFactory, netParameters);
        }

        private bool TryGetSlotNumber(out int slotNumber, out string message)
        {
            // A fixed slot always succeeds with an empty message. Otherwise the host is asked for
            // a free slot.
            if (HasFixedSlotNumber)
            {
                slotNumber = _fixedSlotNumber;
                message = string.Empty;
                return true;
            }

            var result = _host.GetFreeSlotNumber();
            slotNumber = (int)result.Value;
            // The first error, if there is one, becomes the message; otherwise the message is
            // empty. IsSuccess decides whether the caller uses the slot.
            message = result.Errors.FirstOrDefault() ?? string.Empty;

            return result.IsSuccess;
        }
    }
}
