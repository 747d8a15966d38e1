using Jalmenex.ExternalInterfaces;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation
{
	/// <summary>
	/// Представляет объект, выполняющий валидацию переданного значения.
	/// </summary>
	/// <typeparam name="T">Тип валидируемого значения.</typeparam>
	internal interface IValidator<in T>
	{
		/// <summary>
		/// Выполняет валидацию переданного значения.
		/// </summary>
		/// <param name="value">Значение.</param>
		/// <returns>Результат валидации <see cref="ValidationResult"/>.</returns>
		ValidationResult Validate(T value);
	}
}
