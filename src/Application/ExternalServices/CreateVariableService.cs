using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.ExternalInterfaces.Properties;
using Jalmenex.General;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.ProgrammableRelay;

namespace Jalmenex.InterfaceLora.Application.ExternalServices
{
	/// <summary>
	/// Сервис создания новой переменной.
	/// </summary>
	internal class CreateVariableService
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CreateVariableService"/>.
		/// </summary>
		/// <param name="device">Модель устройства <see cref="LoraDeviceModel"/>.</param>
		/// <param name="registerAddressPool">Пул регистров устройства <see cref="RegisterAddressPool"/>.</param>
		/// <param name="variableNameGenerator">Генератор имен переменных <see cref="VariableNameGenerator"/>.</param>
		public CreateVariableService(
			LoraDeviceModel device,
			RegisterAddressPool registerAddressPool,
			VariableNameGenerator variableNameGenerator)
		{
			this._device = device;
			this._registerAddressPool = registerAddressPool;
			this._variableNameGenerator = variableNameGenerator;
		}
		
		/// <summary>
		/// Создает новую переменную с указанным типом.
		/// </summary>
		/// <param name="type">Тип переменной.</param>
		/// <returns>Результат создания переменной.</returns>
		public Result<IModbusDeviceVariable> Create(VariableType type)
		{
			// Creation fails with a message when no free register is left, rather than reusing an
			// address that is already taken.
			if (!this._registerAddressPool.TryGetFirstAvailableAddress(this._device, out uint address))
			{
				return Result<IModbusDeviceVariable>.Failure(Resources.AddressRangeExhaused);
			}

			// New variables always get a generated read-mode name and the first free register
			// address.
			LoraVariableModel variable = new LoraVariableModel(this._variableNameGenerator.Generate(VariableMode.Read, this._device), address, this._device)
			{
				Type = type
			};

			return Result<IModbusDeviceVariable>.Success(variable);
		}
		
		/// <summary>
		/// Создает пустую переменную.
		/// </summary>
		/// <param name="type">Тип переменной.</param>
		/// <returns>Результат создания переменной.</returns>
		public Result<IModbusDeviceVariable> CreateEmpty(VariableType type)
		{
			if (!this._registerAddressPool.TryGetFirstAvailableAddress(this._device, out uint address))
			{
				// The fallback address may already be in use; callers get a variable that still
				// needs its address set.
				address = this._device.RegisterAddressRange.EndAddress;
			}

			LoraVariableModel variable = new LoraVariableModel(null!, address, this._device)
			{
				Type = type
			};

			return Result<IModbusDeviceVariable>.Success(variable);
		}
		
		private readonly LoraDeviceModel _device;
		private readonly RegisterAddressPool _registerAddressPool;
		private readonly VariableNameGenerator _variableNameGenerator;
	}
}
