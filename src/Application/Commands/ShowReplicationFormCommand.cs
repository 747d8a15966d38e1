namespace Jalmenex.InterfaceLora.Application.Commands
{
	/// <summary>
	/// Команда открытия формы создания множества реплик переменной.
	/// </summary>
	internal readonly struct ShowReplicationFormCommand
	{
		/// <summary>
		/// Инициализирует новый экземпляр структуры <see cref="ShowReplicationFormCommand"/> с указанными параметрами.
		/// </summary>
		/// <param name="variableName">Имя копируемой переменной.</param>
		/// <param name="minAddressStep">Минимальный шаг между адресами переменной в регистрах.</param>
		public ShowReplicationFormCommand(string variableName, int minAddressStep)
		{
			this.VariableName = variableName;
			// Filled from the source variable's register count, so a smaller step would make
			// replicas overlap.
			this.MinAddressStep = minAddressStep;
		}

		/// <summary>
		/// Имя копируемой переменной.
		/// </summary>
		public string VariableName { get; }
		
		/// <summary>
		/// Минимальный шаг между адресами переменной в регистрах.
		/// </summary>
		public int MinAddressStep { get; }
	}
}
