namespace Jalmenex.InterfaceLora.Domain
{
	/// <summary>
	/// Предоставляет идентификаторы для параметров интерфейса.
	/// </summary>
	internal static class InterfaceParameterName
	{
		/// <summary>
		/// Тип регистрации устройства в сети LoRaWAN.
		/// </summary>
		public const string ActivationType = "con.t";

		/// <summary>
		/// Device address.
		/// </summary>
		public const string DevAddress = "adr.d";

		/// <summary>
		/// Application session key.
		/// </summary>
		public const string AppSessionKey = "key.s";

		/// <summary>
		/// Network session key.
		/// </summary>
		public const string NetworkSessionKey = "key.w";

		/// <summary>
		/// Идентификатор приложения.
		/// </summary>
		public const string ApplicationIdentifier = "uid.a";

		/// <summary>
		/// Application key.
		/// </summary>
		public const string AppKey = "key.a";

		/// <summary>
		/// Идентификатор устройства.
		/// </summary>
		public const string DeviceIdentifier = "eui.d";

		/// <summary>
		/// Включить изменение скорости передачи данных.
		/// </summary>
		public const string AdaptiveDataRate = "reg.a";

		/// <summary>
		/// Идентификатор региона LoRa.
		/// </summary>
		public const string Region = "Rgn";

		/// <summary>
		/// Фактор распространения.
		/// </summary>
		public const string DataRate = "drt";

		/// <summary>
		/// Таймаут подтверждения в секундах.
		/// </summary>
		public const string TimeOut = "t.wr";

		/// <summary>
		/// Размер конфигурационного буфера Modbus-устройства.
		/// </summary>
		public const string BufferSize = "cnt.W";

		/// <summary>
		/// Реакция на «пропадание» питания устройства перед посылкой пакетов на сервер.
		/// </summary>
		public const string PowerFail = "Pwr";

		/// <summary>
		/// Режим взаимодействия с Modbus-устройством.
		/// </summary>
		public const string InterfaceMode = "Prot";

		/// <summary>
		/// Скорость обмена данными по порту.
		/// </summary>
		public const string Speed = "bPS";

		/// <summary>
		/// Кол-во стоп-бит.
		/// </summary>
		public const string StopBit = "Sbit";

		/// <summary>
		/// Режим контроля четности.
		/// </summary>
		public const string Parity = "PrtY";

		/// <summary>
		/// Размер слова данных.
		/// </summary>
		public const string DataBits = "LEn";

		/// <summary>
		/// Интервал отправки запросов по последовательному интерфейсу.
		/// </summary>
		public const string RequestInterval = "rSdL";

		/// <summary>
		/// Протокол обмена данными.
		/// </summary>
		public const string Protocol = "P.tYP";

		/// <summary>
		/// Параметр вычисления порта передачи данных.
		/// </summary>
		public const string SlotNumber = "slt";
	}
}
