namespace Jalmenex.InterfaceLora.Domain
{
	/// <summary>
	/// Предоставляет идентификаторы для параметров устройства.
	/// </summary>
	internal static class DeviceParameterName
	{
		/// <summary>
		/// Адрес устройства в сети LoRaWAN.
		/// </summary>
		public const string Address = "d.Adr";

		/// <summary>
		/// Номер базового регистра памяти устройства.
		/// </summary>
		public const string BaseRegisterAddress = "adr.b";

		/// <summary>
		/// Число попыток передачи.
		/// </summary>
		public const string Attempts = "d.rPt";

		/// <summary>
		/// Период в секундах, с которым будет выходить на связь модуль,
		/// если режим ответа был активен в момент включения питания.
		/// </summary>
		public const string Period = "d.Prd";

		/// <summary>
		/// Таймаут подтверждения в секундах.
		/// </summary>
		public const string Timeout = "d.ti";
	}
}
