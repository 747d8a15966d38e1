namespace Jalmenex.InterfaceLora.Domain
{
	/// <summary>
	/// Предоставляет режимы взаимодействия переменной с ModbusMaster.
	/// </summary>
	internal enum VariableMode
	{
		/// <summary>
		/// Чтение.
		/// </summary>
		Read,
		
		/// <summary>
		/// Запись.
		/// </summary>
		Write
	}
}
