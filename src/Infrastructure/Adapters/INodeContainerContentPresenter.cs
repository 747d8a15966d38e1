namespace Jalmenex.InterfaceLora.Infrastructure.Adapters
{
	/// <summary>
	/// Представляет содержимое контейнера вершины.
	/// </summary>
	internal interface INodeContainerContentPresenter
	{
		/// <summary>
		/// Выполняет обновление представления данными из модели.
		/// </summary>
		void UpdateByModel();

		/// <summary>
		/// Оценивает наличие ошибки в данных.
		/// </summary>
		bool HasError { get; }
	}
}
