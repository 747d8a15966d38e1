using System.ComponentModel.DataAnnotations;

namespace Jalmenex.InterfaceLora.Domain
{
	/// <summary>
	/// Определяет идентификатор региона LoRa.
	/// </summary>
	internal enum RegionIdentifier
	{
		/// <summary>
		/// Использовать диапазон 868 MHz в Европе.
		/// </summary>
		[Display(Name = "EU868")]
		Eu868 = 0,
		
		/// <summary>
		/// Использовать диапазон 915 MHz в Северной Америке.
		/// </summary>
		[Display(Name = "US915")]
		Us915,
		
		/// <summary>
		/// Использовать диапазон 779 MHz в Китае.
		/// </summary>
		[Display(Name = "CN779")]
		Cn779,
		
		/// <summary>
		/// Использовать диапазон 433 MHz в Европе.
		/// </summary>
		[Display(Name = "EU433")]
		Eu433,
		
		/// <summary>
		/// Использовать диапазон 915 MHz в Австралии.
		/// </summary>
		[Display(Name = "AU915")]
		Au915,
		
		/// <summary>
		/// Использовать диапазон 470 MHz в Китае.
		/// </summary>
		[Display(Name = "CN470")]
		Cn470,
		
		/// <summary>
		/// Использовать диапазон 923 MHz в Юго-Восточной Азии.
		/// </summary>
		[Display(Name = "AS923")]
		As923,
		
		/// <summary>
		/// Использовать диапазон 923 MHz версии 2 в Юго-Восточной Азии.
		/// </summary>
		[Display(Name = "AS923(2)")]
		As923_2,
		
		/// <summary>
		/// Использовать диапазон 923 MHz версии 3 в Юго-Восточной Азии.
		/// </summary>
		[Display(Name = "AS923(3)")]
		As923_3,
		
		/// <summary>
		/// Использовать диапазон 920 MHz в Южной Корее.
		/// </summary>
		[Display(Name = "KR920")]
		Kr920,
		
		/// <summary>
		/// Использовать диапазон 865 MHz в Индии.
		/// </summary>
		[Display(Name = "IN865")]
		In865,
		
		/// <summary>
		/// Использовать диапазон 864 MHz в России.
		/// </summary>
		[Display(Name = "RU864")]
		Ru864,
		
		/// <summary>
		/// Использовать диапазон 923 MHz версии 4 в Юго-Восточной Азии.
		/// </summary>
		[Display(Name = "AS923(4)")]
		As923_4
	}
}
