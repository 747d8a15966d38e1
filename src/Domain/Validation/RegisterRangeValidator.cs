/*
 * Checks an entered register address against the device's address range, which is read once when
 * the validator is constructed.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.InterfaceLora.Properties;

namespace Jalmenex.InterfaceLora.Domain.Validation;

internal sealed class RegisterRangeValidator {
	private const int RegistersIn16BitFormat = 1;

	private readonly uint _minValue;
	private readonly uint _maxValue;

	public RegisterRangeValidator(LoraDeviceModel device) {
		_minValue = device.RegisterAddressRange.StartAddress;
		_maxValue = device.RegisterAddressRange.EndAddress;
	}

	public ValidationResult Validate(object value, IModbusDeviceVariable variable) {
		// The upper bound shrinks so that every register the variable takes still fits: end
		// address 100 with two registers allows at most 99.
		long maxValue = _maxValue - (variable.GetRegisterCount() - RegistersIn16BitFormat);
		// The value's text must parse as an unsigned integer, so empty, negative or non-numeric
		// input fails.
		if (!uint.TryParse(value.ToString(), out uint intValue)
			|| intValue < _minValue
			|| intValue > maxValue) {
			return new ValidationResult(string.Format(Resources.ValueRange, _minValue, maxValue));
		}

		return ValidationResult.Success;
	}
}
