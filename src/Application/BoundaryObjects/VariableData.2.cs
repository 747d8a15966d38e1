using System;

using Jalmenex.ProgrammableRelay;

namespace Jalmenex.InterfaceLora.Application.BoundaryObjects
{
	/// <summary>
	/// Объект передачи данных переменной.
	/// </summary>
	internal sealed class VariableData
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="VariableData"/>.
		/// </summary>
		/// <param name="variableId">Идентификатор переменной.</param>
		/// <param name="name">Имя переменной.</param>
		/// <param name="type">Тип переменной.</param>
		/// <param name="register">Регистр.</param>
		/// <param name="comment">Комментарий.</param>
		public VariableData(Guid variableId, string name, VariableType type, uint register, string comment)
		{
			// Snapshot of a variable returned to callers; the values are copied and do not follow
			// later changes to the model.
			this.VariableId = variableId;
			this.Name = name;
			this.Type = type;
			this.Register = register;
			this.Comment = comment;
		}

		/// <summary>
		/// Identifier of the variable the data was taken from.
		/// </summary>
		public Guid VariableId { get; }

		/// <summary>
		/// Имя переменной.
		/// </summary>
		public string Name { get; }
		
		/// <summary>
		/// Тип переменной.
		/// </summary>
		public VariableType Type { get; }

		/// <summary>
		/// Регистр.
		/// </summary>
		public uint Register { get; }

		/// <summary>
		/// Комментарий.
		/// </summary>
		public string Comment { get; }
	}
}
