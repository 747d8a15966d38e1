/*
 * Switches an existing device variable between read and write mode. It finds the variable by id,
 * swaps the mode postfix on its name and then sets the matching pair of read and write function
 * codes. The new name is returned so the caller can show it.
 */
using Jalmenex.ExternalInterfaces.Interfaces;
using Jalmenex.General;
using Jalmenex.InterfaceLora.Application.Commands;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.ProgrammableRelay;

namespace Jalmenex.InterfaceLora.Application;

internal sealed class ChangeVariableModeService {
	private readonly VariableNameGenerator _variableNameGenerator;
	private readonly IModbusDevice _deviceModel;

	public ChangeVariableModeService(IModbusDevice deviceModel, VariableNameGenerator variableNameGenerator) {
		_variableNameGenerator = variableNameGenerator;
		_deviceModel = deviceModel;
	}

	public Result<string> Change(ChangeVariableModeCommand command) {
		// An id with no matching variable throws InvalidOperationException rather than returning a
		// failure.
		IModbusDeviceVariable variable = _deviceModel.GetDeviceVariables()
													  .FirstOrDefault(item => item.VariableId == command.VariableId)
										 ?? throw new InvalidOperationException();
		string newVariableName = _variableNameGenerator.ChangeVariableNameByMode(command.Mode, variable.Name);
		variable.Name = newVariableName;

		// A mode other than Read or Write still renames the variable, with the write postfix, but
		// keeps its function codes.
		switch (command.Mode) {
			case VariableMode.Read:
				variable.ReadFunction = Rs485ReadFunction.Rs485rf_0x03;
				variable.WriteFunction = Rs485WriteFunction.Rs485wfNone;

				break;
			case VariableMode.Write:
				variable.WriteFunction = Rs485WriteFunction.PresetSingleRegister;
				variable.ReadFunction = Rs485ReadFunction.Rs485rf_0x00;

				break;
		}

		return Result<string>.Success(newVariableName);
	}
}
