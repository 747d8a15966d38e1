/*
 * Serves as a placeholder descriptor for a variable reference that cannot be resolved while a
 * project loads; LoraDeviceModel keeps it in its field until the real descriptor arrives. Every
 * member throws NotImplementedException, including IsEmpty and UniqueId, so any code that reads
 * the field while the placeholder is still there fails at that point.
 */
using Jalmenex.ProgrammableRelay;
using Jalmenex.General.Interfaces;
using Jalmenex.ProgrammableRelay.LowLevelStructures.ProjectStructures;

namespace Jalmenex.InterfaceLora.Domain
{
    /*
     * Класс, используемый для временного хранения в объекте ссылки на переменную при загрузке проекта.
     */
    internal sealed class NotResolvedVariableDescriptor : IVariableDescriptor, IVariableStorage
    {
        public IRealVariable GetVariable(ProgramCode program)
        {
            throw new NotImplementedException();
        }

        public string NameVariable => throw new NotImplementedException();

        public Guid UniqueId => throw new NotImplementedException();

        public Guid OwnerUniqueId => throw new NotImplementedException();

        public VariableType TypeVariable => throw new NotImplementedException();

        /// <summary>
        /// Because even IsEmpty throws, the usual null-and-IsEmpty checks made by the device model
        /// do not filter this placeholder out.
        /// </summary>
        public bool IsEmpty => throw new NotImplementedException();

        public bool IsUsedInProject => throw new NotImplementedException();

        public void AddVariableReference(BaseReferenceToVariableDescriptor referenceToVariableDescriptor)
        {
            throw new NotImplementedException();
        }

        public int RemoveExternalReference(object target)
        {
            throw new NotImplementedException();
        }

        public void RemoveVariableReferenceByPropertyName(object target, string propertyName)
        {
            throw new NotImplementedException();
        }

        public void RemoveAllVariableReferences(object target)
        {
            throw new NotImplementedException();
        }

        public void RemoveVariableReference(BaseReferenceToVariableDescriptor reference)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<BaseReferenceToVariableDescriptor> GetReferences()
        {
            throw new NotImplementedException();
        }

        public BaseReferenceToVariableDescriptor? FindReferenceByTarget(object target)
        {
            throw new NotImplementedException();
        }
    }
}
