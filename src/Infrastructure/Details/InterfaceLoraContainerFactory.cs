/*
 * Creates an interface container for each model the host asks for. Every container receives the
 * same header-view factory and the slot-fixed flag given at construction.
 */
using System;
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.InterfaceLora.Domain;

namespace Jalmenex.InterfaceLora.Infrastructure.Details
{
    public sealed class InterfaceLoraContainerFactory : INodeContainerFactory
    {
        private readonly bool _isInterfaceSlotFixed;
        private readonly ParametersDescriptionViewFactory _headerFactory;

        public InterfaceLoraContainerFactory(bool isInterfaceSlotFixed)
        {
            _headerFactory = new ParametersDescriptionViewFactory();
            _isInterfaceSlotFixed = isInterfaceSlotFixed;
        }

        public INodeContainer CreateNodeContainer(IModelInfo model, IModuleHost host)
        {
            // The as-cast yields null both for a null model and for one that is not an
            // InterfaceLoraModel, so either case ends in ArgumentNullException.
            var interfaceModel = model as InterfaceLoraModel ?? throw new ArgumentNullException(nameof(model));

            return new InterfaceLoraContainer(host, interfaceModel, _headerFactory, _isInterfaceSlotFixed);
        }
    }
}
