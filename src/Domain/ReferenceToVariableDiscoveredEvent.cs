using DomainTemplates;
using Jalmenex.ProgrammableRelay;

namespace Jalmenex.InterfaceLora.Domain
{
    /// <summary>
    /// Обнаружена ссылка на переменную, которая не может быть раскрыта прямо сейчас.
    /// </summary>
    public sealed class ReferenceToVariableDiscoveredEvent : DomainEvent
    {
        /// <summary>
        /// The event needs a non-empty variable id, a target object, a valid field handle and a
        /// reference to register. Any of them missing throws ArgumentNullException.
        /// </summary>
        public ReferenceToVariableDiscoveredEvent(
            Guid variableUId,
            object target,
            RuntimeFieldHandle fieldHandle,
            BaseReferenceToVariableDescriptor referenceToVariable)
        {
            if (object.Equals(variableUId, Guid.Empty))
            {
                throw new ArgumentNullException(nameof(variableUId));
            }

            // The default handle is what the device model passes when the reflection lookup finds
            // no field, so a renamed field fails here.
            if (fieldHandle == default(System.RuntimeFieldHandle))
            {
                throw new ArgumentNullException(nameof(fieldHandle));
            }

            VariableUId = variableUId;
            Target = target ?? throw new ArgumentNullException(nameof(target));
            FieldHandle = fieldHandle;
            ReferenceToVariable = referenceToVariable ?? throw new ArgumentNullException(nameof(referenceToVariable));
        }

        /// <summary>
        /// Уникальный идентификатор переменной, на которую есть ссылка, но она не может быть раскрыта.
        /// </summary>
        public Guid VariableUId { get; }

        /// <summary>
        /// Объект, со сохранённой ссылкой. Должен поддерживать работу с полным именем свойства.
        /// </summary>
        public object Target { get; }

        /// <summary>
        /// Хендл объекта, используемый для получении полного имени свойства.
        /// </summary>
        public RuntimeFieldHandle FieldHandle { get; }

        /// <summary>
        /// Ссылка на переменную, которую можно поместить в хранилище переменных.
        /// </summary>
        public BaseReferenceToVariableDescriptor ReferenceToVariable { get; }
    }
}
