/*
 * Builds and rewrites variable names made of a base, an optional index and a two-character _R or
 * _W mode postfix. New indexes come from GetNextFreeIndex, which reads the names already on the
 * device and picks the smallest unused positive index.
 */
namespace Jalmenex.InterfaceLora.Domain;

internal sealed class VariableNameGenerator {
	private const string DefaultVariableName = "Lora";
	private const string ReadPostfix = "_R";
	private const string WritePostfix = "_W";
	private const int PostfixLength = 2;

	public string Generate(VariableMode mode, LoraDeviceModel device) {
		string variableName = mode switch {
			VariableMode.Write => WritePostfix,
			_ => ReadPostfix
		};
		int freeIndex = GetNextFreeIndex(device, DefaultVariableName);

		return $"{DefaultVariableName}{freeIndex}{variableName}";
	}

	public string ChangeVariableNameByMode(VariableMode mode, string variableName) {
		string variablePostfixModified = (mode == VariableMode.Read) ? ReadPostfix : WritePostfix;

		if (!variableName.EndsWith(ReadPostfix) && !variableName.EndsWith(WritePostfix)) {
			return variableName + variablePostfixModified;
		}

		// Both postfixes are two characters long, so cutting that many characters drops the old
		// one: Lora2_R in Write mode becomes Lora2_W, while a name without a postfix simply gains
		// one.
		string modifiedVariableName = variableName.Remove(variableName.Length - variablePostfixModified.Length, variablePostfixModified.Length) + variablePostfixModified;

		return modifiedVariableName;
	}

	public string AddIndexToVariableName(int index, string variableName) {
		if (!variableName.EndsWith(ReadPostfix) && !variableName.EndsWith(WritePostfix)) {
			return $"{variableName}{index}";
		}

		// The index goes before the postfix: Lora_R with index 5 becomes Lora5_R.
		string variablePostfix = variableName.Substring(variableName.Length - PostfixLength, PostfixLength);
		string variableNameWithoutPostfix = variableName.Remove(variableName.Length - PostfixLength, PostfixLength);

		return $"{variableNameWithoutPostfix}{index}{variablePostfix}";
	}

	public string AddNextFreeIndexToVariableName(LoraDeviceModel device, string variableName, string separator = "-") {
		bool hasPostfix = variableName.EndsWith(ReadPostfix) || variableName.EndsWith(WritePostfix);
		string variableNameWithoutPostfix = hasPostfix
											? variableName.Remove(variableName.Length - PostfixLength, PostfixLength)
											: variableName;
		// Only names that start with the base plus the separator count, so Pump_W with Pump-1_R
		// already present becomes Pump-2_W.
		int nextFreeIndex = GetNextFreeIndex(device, variableNameWithoutPostfix + separator);

		return hasPostfix ? $"{variableNameWithoutPostfix}{separator}{nextFreeIndex}{variableName.Substring(variableName.Length - PostfixLength, PostfixLength)}"
						  : $"{variableNameWithoutPostfix}{separator}{nextFreeIndex}";
	}

	private static int GetNextFreeIndex(LoraDeviceModel device, string variableName) {
		// Names with no digits right after the prefix, or with digits too long for an int, map to
		// 0, which never blocks anything because the search starts at 1.
		HashSet<int> variableIndexes = device.Variables.Select(item => item.Name)
											 .Where(item => item.StartsWith(variableName))
											 .Select(item => item.Skip(variableName.Length)
																  .TakeWhile(char.IsDigit)
																  .ToArray())
											 .Select(item => int.TryParse(new string(item), out int result) ? result : default)
											 .ToHashSet();

		// Lora1_R and Lora3_W give the set {1, 3}, so 2 is returned; the loop ends because the set
		// is finite.
		int index = 1;
		while (true) {
			if (!variableIndexes.Contains(index)) {
				return index;
			}

			index++;
		}
	}
}
