/*
 * Turns a host-supplied interface description into an InterfaceLoraModule. It requires a
 * LoraInterfaceDescription and gives each module fresh container and model factories.
 */
using System;
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.ProgrammableRelay.Series200;

namespace Jalmenex.InterfaceLora.Infrastructure.Details
{
    [Serializable]
    internal sealed class InterfaceLoraModuleFactory : IInterfaceModuleFactory
    {
        public IInterfaceModule CreateInterfaceModule(BaseInterfaceDescription interfaceDescription, IModuleInterfaceHost host)
        {
            // A description of any other type, or a null one, makes the cast yield null and throws
            // ArgumentException.
            var interfaceModuleDescription = interfaceDescription as LoraInterfaceDescription 
                ?? throw new ArgumentException(nameof(interfaceDescription));
            // The description's HasFixedSlotNumber passes through the container factory into each
            // interface container's IsSlotNumberFixed.
            return new InterfaceLoraModule(
                    interfaceModuleDescription, 
                    host, 
                    new InterfaceLoraContainerFactory(interfaceDescription.HasFixedSlotNumber), 
                    new LoraDeviceContainerFactory(),
                    new InterfaceLoraModelFactory());
        }
    }
}
