using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.ProgrammableRelay;

namespace Jalmenex.InterfaceLora.Application.BoundaryObjects;

/// <summary>
/// Объект передачи данных переменной.
/// Read-only copy of a variable's fields, handed from the application layer to the view.
/// </summary>
public sealed class VariableData {
	/// <summary>
	/// Инициализирует новый экземпляр класса <see cref="VariableData"/>.
	/// </summary>
	/// <param name="variableId">Идентификатор переменной.</param>
	/// <param name="name">Имя переменной.</param>
	/// <param name="type">Тип переменной.</param>
	/// <param name="register">Регистр.</param>
	/// <param name="comment">Комментарий.</param>
	public VariableData(Guid variableId, string name, VariableType type, uint register, string comment) {
		// Snapshot of a variable returned to callers; the values are copied and do not follow
		// later changes to the model.
		VariableId = variableId;
		Name = name;
		Type = type;
		Register = register;
		Comment = comment;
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
