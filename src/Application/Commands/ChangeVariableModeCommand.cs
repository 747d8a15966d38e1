using System;

using Jalmenex.InterfaceLora.Domain;

namespace Jalmenex.InterfaceLora.Application.Commands
{
	/// <summary>
	/// Команда смены режима переменной.
	/// </summary>
	internal readonly struct ChangeVariableModeCommand
	{
		/// <summary>
		/// Инициализирует новый экземпляр структуры <see cref="ChangeVariableModeCommand"/> с указанными параметрами.
		/// </summary>
		/// <param name="variableId">Идентификатор переменной.</param>
		/// <param name="mode">Режим переменной.</param>
		public ChangeVariableModeCommand(Guid variableId, VariableMode mode)
		{
			// Immutable value holding the target variable and the mode to set.
			this.VariableId = variableId;
			this.Mode = mode;
		}

		/// <summary>
		/// Идентификатор переменной.
		/// </summary>
		public Guid VariableId { get; }
		
		/// <summary>
		/// Режим переменной.
		/// </summary>
		public VariableMode Mode { get; }
	}
}
