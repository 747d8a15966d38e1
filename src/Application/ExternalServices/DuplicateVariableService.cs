using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.ExternalInterfaces.Properties;
using Jalmenex.General;
using Jalmenex.InterfaceLora.Domain;

namespace Jalmenex.InterfaceLora.Application.ExternalServices
{
	/// <summary>
	/// Сервис клонирования переменной.
	/// </summary>
	internal class DuplicateVariableService
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="DuplicateVariableService"/>.
		/// </summary>
		/// <param name="device">Модель устройства <see cref="LoraDeviceModel"/>.</param>
		/// <param name="registerAddressPool">Пул регистров устройства <see cref="RegisterAddressPool"/>.</param>
		/// <param name="variableNameGenerator">Генератор имен переменных <see cref="VariableNameGenerator"/>.</param>
		public DuplicateVariableService(
			LoraDeviceModel device,
			RegisterAddressPool registerAddressPool,
			VariableNameGenerator variableNameGenerator)
		{
			this._device = device;
			this._registerAddressPool = registerAddressPool;
			this._variableNameGenerator = variableNameGenerator;
		}

		/// <summary>
		/// Дублирует указанную переменную.
		/// </summary>
		/// <param name="originalVariable">Копируемая переменная.</param>
		/// <returns>Результат клонирования.</returns>
		public Result<IModbusDeviceVariable> DuplicateVariable(IModbusDeviceVariable originalVariable)
		{
			// With no free register, duplication is refused before any clone is made.
			if (!this._registerAddressPool.TryGetFirstAvailableAddress(this._device, out uint address))
			{
				return Result<IModbusDeviceVariable>.Failure(Resources.AddressRangeExhaused);
			}

			// The name gets the next free index after a "-" separator, so the copy never takes a
			// name that already exists in the device.
			string uniqueVariableName = this._variableNameGenerator.AddNextFreeIndexToVariableName(this._device, originalVariable.Name, "-");

			// The clone keeps every other property of the source; only the register and the name
			// are replaced.
			IModbusDeviceVariable duplicatedVariable = originalVariable.Clone();
			duplicatedVariable.Register = address;
			duplicatedVariable.Name = uniqueVariableName;
			return Result<IModbusDeviceVariable>.Success(duplicatedVariable);
		}
		
		private readonly LoraDeviceModel _device;
		private readonly RegisterAddressPool _registerAddressPool;
		private readonly VariableNameGenerator _variableNameGenerator;
	}
}
