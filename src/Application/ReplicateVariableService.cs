/*
 * Replicates one variable of the device. It finds the original by id and asks the form service for
 * the replica name, start index, count and address step. It then builds the new names, rejects any
 * that already exist, and reserves register addresses from the pool. Next it clones the original
 * once per name and address pair, adds each clone through the host's variable collection
 * controller, and returns their data. A failed form returns failure quietly, while a name clash or
 * a failed reservation shows a message first; all three return before any clone is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jalmenex.ExternalInterfaces;
using Jalmenex.ExternalInterfaces.Interfaces;

using Jalmenex.General;

using Jalmenex.InterfaceLora.Application.BoundaryObjects;
using Jalmenex.InterfaceLora.Application.Commands;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Properties;

namespace Jalmenex.InterfaceLora.Application
{
	/// <summary>
	/// Сервис для репликации выбранной переменной.
	/// </summary>
	internal sealed class ReplicateVariableService
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ReplicateVariableService"/>.
		/// </summary>
		/// <param name="deviceModel">Модель устройства <see cref="LoraDeviceModel"/>.</param>
		/// <param name="registerAddressPool">Пул регистров устройства <see cref="RegisterAddressPool"/>.</param>
		/// <param name="variableNameGenerator">Генератор имен переменных <see cref="VariableNameGenerator"/>.</param>
		/// <param name="moduleInterfaceHost">Интерфейсный хост модуля <see cref="IModuleInterfaceHost"/>.</param>
		/// <param name="showReplicateFormService">Сервис открытия формы создания реплик переменных <see cref="IShowReplicateFormService"/>.</param>
		public ReplicateVariableService(
			LoraDeviceModel deviceModel,
			RegisterAddressPool registerAddressPool,
			VariableNameGenerator variableNameGenerator,
			IModuleInterfaceHost moduleInterfaceHost,
			IShowReplicateFormService showReplicateFormService)
		{
			this._deviceModel = deviceModel;
			this._registerAddressPool = registerAddressPool;
			this._variableNameGenerator = variableNameGenerator;
			this._moduleInterfaceHost = moduleInterfaceHost;
			this._showReplicateFormService = showReplicateFormService;
		}
		/// <summary>
		/// Throws InvalidOperationException when no device variable has the command's id, so
		/// callers must pass an existing id.
		/// </summary>
		public Result<IReadOnlyList<VariableData>> Replicate(ReplicateVariableCommand command)
		{
			LoraVariableModel originalVariable = this._deviceModel.Variables
				.FirstOrDefault(item => item.VariableId == command.VariableId)
				?? throw new InvalidOperationException();

			// The original's register count is passed as the form's minimum address step.
			ShowReplicationFormCommand showReplicationFormCommand = new ShowReplicationFormCommand(originalVariable.Name, originalVariable.GetRegisterCount());

			Result <VariableReplicationData> showReplicateFormResult = this._showReplicateFormService.Show(showReplicationFormCommand);
			// A failed form result ends replication without a message, since nothing has been
			// reserved or added yet.
			if (!showReplicateFormResult.IsSuccess)
			{
				return Result<IReadOnlyList<VariableData>>.Failure();
			}

			// Names come from consecutive indices, e.g. StartNumber 3 and Count 2 give indices 3
			// and 4, each passed with the form's name to AddIndexToVariableName.
			string[] newVariableNames = Enumerable.Range(showReplicateFormResult.Value.StartNumber, showReplicateFormResult.Value.Count)
				.Select(item => this._variableNameGenerator.AddIndexToVariableName(item, showReplicateFormResult.Value.VariableName))
				.ToArray();

			// Runs before address reservation, so a name clash leaves the pool untouched.
			if (this._deviceModel.Variables.Any(item => newVariableNames.Contains(item.Name)))
			{
				this._moduleInterfaceHost.ShowMessage(
						InterfaceLora.Properties.Resources.ThereIsVariableWithSameName,
						System.Windows.Forms.MessageBoxButtons.OK,
						JalmenexSystemImages.Exclamation);
				
				return Result<IReadOnlyList<VariableData>>.Failure();
			}

			// The form's step is cast to uint, and the returned addresses are read by the same
			// index as newVariableNames below.
			if (!this._registerAddressPool
					.TryReserveAddressRange(
						this._deviceModel,
						originalVariable,
						showReplicateFormResult.Value.Count,
						(uint)showReplicateFormResult.Value.AddressStep,
						out uint[] newRegisterAddresses))
			{
				this._moduleInterfaceHost.ShowMessage(
						Jalmenex.ExternalInterfaces.Properties.Resources.AddressRangeExhaused,
						System.Windows.Forms.MessageBoxButtons.OK,
						JalmenexSystemImages.Exclamation);
					
				return Result<IReadOnlyList<VariableData>>.Failure();
			}

			IVariableCollectionController variableCollectionController = this._moduleInterfaceHost.GetVariableCollectionController();

			// Lazy sequence, enumerated once by the foreach loop, so each clone is created exactly
			// once; a second enumeration would clone again.
			var newVariables = Enumerable.Range(0, showReplicateFormResult.Value.Count)
				.Select(index =>
				{
					var variable = originalVariable.Clone();
					variable.Name = newVariableNames[index];
					variable.Register = newRegisterAddresses[index];
					return variable;
				});
			
			List<VariableData> resultVariablesData = new List<VariableData>();
			foreach (IModbusDeviceVariable variable in newVariables)
			{
				// Each clone is added to the host's collection before its data is recorded for the
				// result.
				variableCollectionController.AddVariableDescriptorFromModel(this._deviceModel, variable);
				
				var variableData = new VariableData(
					variable.VariableId,
					variable.Name,
					variable.Type,
					variable.Register,
					variable.Comment);

				resultVariablesData.Add(variableData);
			}

			// Set only after every clone was added.
			this._deviceModel.IsModified = true;

			return Result<IReadOnlyList<VariableData>>.Success(resultVariablesData);
		}

		private readonly LoraDeviceModel _deviceModel;
		private readonly RegisterAddressPool _registerAddressPool;
		private readonly VariableNameGenerator _variableNameGenerator;
		private readonly IModuleInterfaceHost _moduleInterfaceHost;
		private readonly IShowReplicateFormService _showReplicateFormService;
	}
}
