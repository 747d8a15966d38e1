using System;

using Jalmenex.ProgrammableRelay;

namespace Jalmenex.InterfaceLora.Application.Commands
{
	/// <summary>
	/// Immutable command naming the variable whose type is to change and the type it should take.
	/// </summary>
	internal readonly struct ChangeVariableTypeCommand
	{
		/// <summary>
		/// Инициализирует новый экземпляр структуры <see cref="ChangeVariableTypeCommand"/> с указанными параметрами.
		/// </summary>
		/// <param name="variableId">Идентификатор переменной.</param>
		/// <param name="newType">Тип переменой.</param>
		public ChangeVariableTypeCommand(Guid variableId, VariableType newType)
		{
			this.VariableId = variableId;
			this.NewType = newType;
		}

		/// <summary>
		/// Идентификатор переменной.
		/// </summary>
		public Guid VariableId { get; }

		/// <summary>
		/// Тип переменной.
		/// </summary>
		public VariableType NewType { get; }
	}
}
