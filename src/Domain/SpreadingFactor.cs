namespace Jalmenex.InterfaceLora.Domain
{
	/// <summary>
	/// Определяет фактор распространения.
	/// </summary>
	internal enum SpreadingFactor
	{
		/// <summary>
		/// SF7.
		/// </summary>
		SF7,
		
		/// <summary>
		/// SF8.
		/// </summary>
		SF8,
		
		/// <summary>
		/// SF9.
		/// </summary>
		SF9,
		
		/// <summary>
		/// SF10.
		/// </summary>
		SF10,
		
		/// <summary>
		/// SF11.
		/// </summary>
		SF11,
		
		/// <summary>
		/// SF12.
		/// </summary>
		SF12
	}
}
