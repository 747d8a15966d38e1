namespace Jalmenex.InterfaceLora.Domain
{
	/// <summary>
	/// Определяет тип регистрации устройства в сети LoRaWAN.
	/// </summary>
	internal enum ActivationType
	{
		/// <summary>
		/// Over-the-air activation (OTAA).
		/// </summary>
		OTAA,
		
		/// <summary>
		/// Activation by personalization (ABP).
		/// </summary>
		ABP
	}
}
