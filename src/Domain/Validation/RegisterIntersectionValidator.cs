/*
 * Checks one variable against every other variable of the same mode on the device. It fails with
 * the RegisterAddressIntersection message when their inclusive register ranges overlap.
 */
using Jalmenex.ExternalInterfaces;
using Jalmenex.InterfaceLora.Properties;

namespace Jalmenex.InterfaceLora.Domain.Validation;

internal sealed class RegisterIntersectionValidator {
	private const int RegistersIn16BitFormat = 1;

	public ValidationResult IsValid(LoraVariableModel variable, LoraDeviceModel device) {
		RegisterRange variableRange = GetRange(variable);
		// Comparing ids keeps the variable from clashing with its own entry in the device's list.
		bool isIntersectedRegisterAddressRanges = device.Variables.Any(item => item.Mode == variable.Mode
																			   && HasIntersection(GetRange(item), variableRange)
																			   && item.VariableId != variable.VariableId);
		if (!isIntersectedRegisterAddressRanges) {
			return ValidationResult.Success;
		}

		return new ValidationResult(Resources.RegisterAddressIntersection);
	}

	private static RegisterRange GetRange(LoraVariableModel variable) {
		int registerCount = variable.GetRegisterCount();

		// A variable at 10 that takes two registers spans 10 to 11; a one-register variable spans
		// only its own address.
		return registerCount != RegistersIn16BitFormat
				   ? new RegisterRange(variable.Register, variable.Register + (uint)registerCount - 1)
				   : new RegisterRange(variable.Register, variable.Register);
	}

	private static bool HasIntersection(RegisterRange range1, RegisterRange range2) {
		// Inclusive ranges overlap exactly when the start of one lies inside the other, as with
		// 10–11 and 11–11.
		return range1.Start >= range2.Start && range1.Start <= range2.End
			   || range2.Start >= range1.Start && range2.Start <= range1.End;
	}

	private readonly struct RegisterRange {
		public readonly uint Start;
		public readonly uint End;

		public RegisterRange(uint start, uint end) {
			Start = start;
			End = end;
		}
	}
}
