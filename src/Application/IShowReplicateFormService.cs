using Jalmenex.General;
using Jalmenex.InterfaceLora.Application.BoundaryObjects;
using Jalmenex.InterfaceLora.Application.Commands;

namespace Jalmenex.InterfaceLora.Application
{
	/// <summary>
	/// Предоставляет интерфейс сервиса открытия формы создания множества реплик переменной.
	/// </summary>
	internal interface IShowReplicateFormService
	{
		/// <summary>
		/// Открывает форму создания множества реплик переменной.
		/// </summary>
		/// <param name="command">Команда открытия формы <see cref="ShowReplicationFormCommand"/>.</param>
		/// <returns>Объект передачи данных репликации переменной <see cref="VariableReplicationData"/>.</returns>
		Result<VariableReplicationData> Show(ShowReplicationFormCommand command);
	}
}
