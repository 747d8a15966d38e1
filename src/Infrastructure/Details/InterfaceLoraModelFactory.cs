/*
 * Wraps the InterfaceLoraModel constructor and passes its five arguments through unchanged, in the
 * same order. The module uses it both for default interfaces and for models built from device
 * info.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.InterfaceLora.Domain;

namespace Jalmenex.InterfaceLora.Infrastructure.Details
{
    internal sealed class InterfaceLoraModelFactory
    {
        public InterfaceLoraModel CreateModel(
            int slotNumber,
            bool canChangeNotifyOnPowerFail,
            int bufferMaxSize,
            INodeContainerFactory interfaceNodeContainerFactory,
            NetParameters networkParameters)
        {
            return new InterfaceLoraModel(
                slotNumber,
                canChangeNotifyOnPowerFail,
                bufferMaxSize,
                interfaceNodeContainerFactory,
                networkParameters
                );
        }
    }
}
