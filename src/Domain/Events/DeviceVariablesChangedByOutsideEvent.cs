/*
 * Data-free domain event that ChangeVariableService raises after the start-variable picker closes.
 */
using DomainTemplates;

namespace Jalmenex.InterfaceLora.Domain.Events;

internal class DeviceVariablesChangedByOutsideEvent : DomainEvent {
}
