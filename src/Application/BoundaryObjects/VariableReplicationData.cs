namespace Jalmenex.InterfaceLora.Application.BoundaryObjects
{
	/// <summary>
	/// Объект передачи данных репликации переменной.
	/// </summary>
	internal sealed class VariableReplicationData
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="VariableReplicationData"/>.
		/// </summary>
		/// <param name="variableName">Имя копируемой переменной.</param>
		/// <param name="startNumber">Индекс начального имени переменой.</param>
		/// <param name="count">Кол-во копий.</param>
		/// <param name="addressStep">Шаг определения адресов для клонированных переменных.</param>
		public VariableReplicationData(string variableName, int startNumber, int count, int addressStep)
		{
			// Values as entered in the replication form; Count sets both how many names and how
			// many addresses are made, and AddressStep is cast to uint when addresses are
			// reserved.
			this.VariableName = variableName;
			this.StartNumber = startNumber;
			this.Count = count;
			this.AddressStep = addressStep;
		}

		/// <summary>
		/// Имя копируемой переменной.
		/// </summary>
		public string VariableName { get; }
		
		/// <summary>
		/// Индекс начального имени переменой.
		/// </summary>
		public int StartNumber { get; }
		
		/// <summary>
		/// Кол-во копий.
		/// </summary>
		public int Count { get; }
		
		/// <summary>
		/// Шаг определения адресов для клонированных переменных.
		/// </summary>
		public int AddressStep { get; }
	}
}
