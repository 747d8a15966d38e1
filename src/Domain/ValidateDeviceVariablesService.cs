/*
 * Finds device variables whose registers collide or fall outside the device's register address
 * range. Read and write variables are checked as separate groups, each sorted by register so that
 * only neighbours need comparing. The ids found in both groups are merged without duplicates.
 */
namespace Jalmenex.InterfaceLora.Domain;

internal sealed class ValidateDeviceVariablesService {
	private const int RegistersIn32BitFormat = 2;

	public IEnumerable<Guid> Validate(LoraDeviceModel device) {
		LoraVariableModel[] readVariables = device.Variables.Where(item => item.Mode == VariableMode.Read).OrderBy(item => item.Register).ToArray();
		LoraVariableModel[] writeVariables = device.Variables.Where(item => item.Mode == VariableMode.Write).OrderBy(item => item.Register).ToArray();
		return ValidateInternal(readVariables).Union(ValidateInternal(writeVariables)).Distinct();

		IEnumerable<Guid> ValidateInternal(LoraVariableModel[] variables) {
			if (variables.Length == 0) {
				yield break;
			}

			for (int i = 0; i < variables.Length - 1; i++) {
				int registerCount = variables[i].GetRegisterCount();
				if (IsRegisterIntersection(i, registerCount, variables)
					|| IsRegisterOutOfRange(i, registerCount, variables)) {
					yield return variables[i].VariableId;

					yield return variables[i + 1].VariableId;
				}
			}

			// The last variable has no successor, so it gets only the range check; a one-element
			// group comes straight here.
			int lastIndex = variables.Length - 1;
			int registerCountLast = variables[^1].GetRegisterCount();
			if (IsRegisterOutOfRange(lastIndex, registerCountLast, variables)) {
				yield return variables[^1].VariableId;
			}
		}

		bool IsRegisterIntersection(int index, int registerCount, LoraVariableModel[] variables) {
			// A two-register variable also claims the next address: registers 10 and 11 intersect
			// when the variable at 10 takes two registers.
			return variables[index].Register == variables[index + 1].Register
				   || registerCount == RegistersIn32BitFormat && variables[index].Register + 1 == variables[index + 1].Register;
		}

		bool IsRegisterOutOfRange(int index, int registerCount, LoraVariableModel[] variables) {
			// The second register of a two-register variable must fit too: with end address 100, a
			// variable at 100 fails because 101 is past it.
			return variables[index].Register < device.RegisterAddressRange.StartAddress
				   || variables[index].Register > device.RegisterAddressRange.EndAddress
				   || registerCount == RegistersIn32BitFormat && variables[index].Register + 1 > device.RegisterAddressRange.EndAddress;
		}
	}
}
