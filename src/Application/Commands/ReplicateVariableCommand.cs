using System;

namespace Jalmenex.InterfaceLora.Application.Commands
{
    /// <summary>
    /// Команда создания множества реплик переменной.
    /// </summary>
    internal readonly struct ReplicateVariableCommand
    {
        /// <summary>
        /// Инициализирует новый экземпляр структуры <see cref="ReplicateVariableCommand"/> с указанным идентификатором переменной.
        /// </summary>
        /// <param name="variableId">Идентификатор реплицируемой переменной.</param>
        public ReplicateVariableCommand(Guid variableId)
        {
            // Only the identifier is carried; the name, count and step come later from the
            // replication form.
            this.VariableId = variableId;
        }
        
        /// <summary>
        /// Идентификатор реплицируемой переменной.
        /// </summary>
        public Guid VariableId { get; }
    }
}
