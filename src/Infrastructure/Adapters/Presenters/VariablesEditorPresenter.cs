/*
 * Shows the device's variables as a table of row view models and runs add, remove, replicate and
 * row-navigation commands through application services. Each command changes the table only after
 * its service succeeds. The selected row is passed to the shared VariablePresenter. That
 * presenter's VariableRegisterWasAffected event starts a full validation pass that marks each row
 * valid or invalid. SynchronizeWithDeviceModel brings the table back in line after outside
 * changes: it drops stale rows, adds new ones, refreshes text, reloads the editor and revalidates.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Jalmenex.InterfaceLora.Application;
using Jalmenex.InterfaceLora.Application.BoundaryObjects;
using Jalmenex.InterfaceLora.Application.Commands;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Jalmenex.General;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Presenters;

internal sealed class VariablesEditorPresenter : ObservableObject, INodeContainerContentPresenter
{
    private readonly LoraDeviceModel _deviceModel;
    private readonly AddNewVariableService _addNewVariableService;
    private readonly DeleteVariableService _deleteVariableService;
    private readonly ReplicateVariableService _replicateVariableService;
    private readonly ValidateDeviceVariablesService _validateDeviceVariablesService;
    private VariableViewModel _selectedVariable;

    public VariablesEditorPresenter(
        LoraDeviceModel deviceModel,
        AddNewVariableService addNewVariableService,
        DeleteVariableService deleteVariableService,
        ReplicateVariableService replicateVariableService,
        ValidateDeviceVariablesService validateDeviceVariablesService,
        VariablePresenter variablePresenter)
    {
        _deviceModel = deviceModel;
        _addNewVariableService = addNewVariableService;
        _deleteVariableService = deleteVariableService;
        _replicateVariableService = replicateVariableService;
        _validateDeviceVariablesService = validateDeviceVariablesService;

        AddNewVariableCommand = new RelayCommand(AddNewVariable);
        // These commands are disabled without a selection. The SelectedVariable setter calls
        // NotifyCanExecuteChanged so their enabled state follows the selection.
        ReplicateVariableCommand = new RelayCommand(ReplicateVariable, IsVariableSelected);
        RemoveVariableCommand = new RelayCommand(RemoveVariable, IsVariableSelected);
        SelectRowUpCommand = new RelayCommand(SelectRowUp, IsVariableSelected);
        SelectRowDownCommand = new RelayCommand(SelectRowDown, IsVariableSelected);
        Variables = [];

        foreach (var variable in deviceModel.Variables.Select(CreateVariableViewModel))
        {
            Variables.Add(variable);
        }

        SelectedVariableEditor = variablePresenter;

        if (Variables.Any())
        {
            // The first row is selected so the editor starts filled in; a device with no variables
            // leaves the selection null.
            SelectedVariable = Variables.First();
        }

        SelectedVariableEditor.VariableRegisterWasAffected += OnSelectedVariableRegisterWasAffected;
    }

    public ObservableCollection<VariableViewModel> Variables { get; }

    public VariableViewModel SelectedVariable
    {
        get => _selectedVariable;
        set
        {
            _selectedVariable = value;
            // The editor loads the row before the change notice is raised, so bindings that react
            // to it read the new data.
            SelectedVariableEditor.SelectedVariable = value;

            OnPropertyChanged();
            ReplicateVariableCommand.NotifyCanExecuteChanged();
            RemoveVariableCommand.NotifyCanExecuteChanged();
            SelectRowUpCommand.NotifyCanExecuteChanged();
            SelectRowDownCommand.NotifyCanExecuteChanged();
        }
    }

    public VariablePresenter SelectedVariableEditor { get; set; }
    public ICommand AddNewVariableCommand { get; }
    public RelayCommand ReplicateVariableCommand { get; }
    public RelayCommand RemoveVariableCommand { get; }
    public RelayCommand SelectRowUpCommand { get; }

    private void SelectRowUp()
    {
        if (_selectedVariable == null)
        {
            return;
        }

        // If the row is not in the list, IndexOf returns -1: moving up then does nothing, while
        // moving down selects the first row.
        int index = Variables.IndexOf(_selectedVariable);

        if (index > 0)
        {
            SelectedVariable = Variables[index - 1];
        }
    }

    public RelayCommand SelectRowDownCommand { get; }

    private void SelectRowDown()
    {
        if (_selectedVariable == null)
        {
            return;
        }

        int index = Variables.IndexOf(_selectedVariable);

        if (index < Variables.Count - 1)
        {
            SelectedVariable = Variables[index + 1];
        }
    }

    private bool IsVariableSelected()
    {
        return SelectedVariable != null;
    }

    private void RemoveVariable()
    {
        // CanExecute keeps this command from running without a selection.
        var result = _deleteVariableService.DeleteByVariableId(SelectedVariable.VariableId);

        if (!result.IsSuccess)
        {
            return;
        }

        // The index is taken before removal so the selection stays at the same position. Removing
        // row 2 of 5 selects the row that moves into index 2. Removing row 4 of 5 leaves Count at
        // 4, so index equals Count and row 3 is selected.
        int index = Variables.IndexOf(SelectedVariable);
        Variables.Remove(SelectedVariable);
        
        if (!Variables.Any())
        {
            SelectedVariable = null;
            return;
        }

        if (index == Variables.Count)
        {
            SelectedVariable = Variables[index - 1];
        }
        else
        {
            SelectedVariable = Variables[index];
        }
    }

    private void AddNewVariable()
    {
        var result = _addNewVariableService.Create();

        if (!result.IsSuccess)
        {
            return;
        }

        VariableViewModel variableViewModel = CreateVariableViewModel(result.Value);
        Variables.Add(variableViewModel);

        // New rows are appended at the end. Only a row added to an empty table is selected
        // automatically; otherwise the selection is kept.
        if (Variables.Count == 1)
        {
            SelectedVariable = variableViewModel;
        }
    }

    private void ReplicateVariable()
    {
        var command = new ReplicateVariableCommand(SelectedVariable.VariableId);
        var result = _replicateVariableService.Replicate(command);

        if (!result.IsSuccess)
        {
            return;
        }

        // Copies are appended at the end and the selection does not change.
        foreach (var variableData in result.Value)
        {
            var variableViewModel = CreateVariableViewModel(variableData);
            Variables.Add(variableViewModel);
        }
    }

    /// <summary>
    /// Builds a row from the domain model, taking the register text from GetRegisterNumber.
    /// </summary>
    private static VariableViewModel CreateVariableViewModel(LoraVariableModel variable)
    {
        return new VariableViewModel
        {
            VariableId = variable.VariableId,
            Name = variable.Name,
            Type = VariableTypeConverter.GetDisplayedType(variable.Type),
            Register = variable.GetRegisterNumber().ToString(),
            Comment = variable.Comment
        };
    }

    /// <summary>
    /// Builds a row from a service result, used for replicated copies.
    /// </summary>
    private static VariableViewModel CreateVariableViewModel(VariableData variableData)
    {
        return new VariableViewModel
        {
            VariableId = variableData.VariableId,
            Name = variableData.Name,
            Type = VariableTypeConverter.GetDisplayedType(variableData.Type),
            Register = variableData.Register.ToString(),
            Comment = variableData.Comment
        };
    }

    private void OnSelectedVariableRegisterWasAffected()
    {
        // The service returns the ids of variables in error; a HashSet makes each per-row lookup
        // constant time.
        HashSet<Guid> errorIds = _validateDeviceVariablesService.Validate(_deviceModel).ToHashSet();

        foreach (var variable in Variables)
        {
            variable.IsValid = !errorIds.Contains(variable.VariableId);
        }
    }

    /// <summary>
    /// Combines row validity with the editor's name and type warnings. This property raises no
    /// change notification of its own.
    /// </summary>
    public bool HasError =>
        Variables.Any(item => !item.IsValid) ||
        SelectedVariableEditor.Name.IsWarningVisible ||
        SelectedVariableEditor.IsSelectedTypeWarningVisible;

    public void UpdateByModel()
    {
    }

    public void SynchronizeWithDeviceModel()
    {
        // Stale rows are removed first, then rows are added or refreshed and the editor reloaded.
        // Validation runs last so that IsValid also covers newly added rows.
        RemoveNotExistedVariables();
        UpdateTable();
        UpdateSelectedVariableParameters();
        OnSelectedVariableRegisterWasAffected();
    }

    private void RemoveNotExistedVariables()
    {
        // ToArray takes a snapshot, so rows can be removed from the collection without changing
        // the sequence being iterated.
        var variablesForRemoving =
            Variables
                .Where(viewModel => _deviceModel.Variables.All(model => model.VariableId != viewModel.VariableId))
                .ToArray();

        foreach (var variable in variablesForRemoving)
        {
            Variables.Remove(variable);
        }
    }

    private void UpdateTable()
    {
        foreach (LoraVariableModel variable in _deviceModel.Variables)
        {
            // Rows are matched by id. A variable with no row gets a new row appended at the
            // bottom, whatever its position in the device model.
            VariableViewModel variableViewModel = Variables.FirstOrDefault(item => item.VariableId == variable.VariableId);

            if (variableViewModel == null)
            {
                Variables.Add(CreateVariableViewModel(variable));
                continue;
            }

            if (variableViewModel.Name != variable.Name)
            {
                variableViewModel.Name = variable.Name;
            }

            // The register text is compared with the model's Register value.
            if (variableViewModel.Register != variable.Register.ToString())
            {
                variableViewModel.Register = variable.Register.ToString();
            }

            if (variableViewModel.Comment != variable.Comment)
            {
                variableViewModel.Comment = variable.Comment;
            }
        }
    }

    private void UpdateSelectedVariableParameters()
    {
        if (SelectedVariable == null)
        {
            return;
        }

        // Assigning the same row to the editor again makes it reload every field from the model,
        // but only while that variable still exists in the device model.
        bool actualVariableExists = _deviceModel.Variables.FirstOrDefault(item => item.VariableId == SelectedVariable.VariableId) != null;

        if (actualVariableExists)
        {
            SelectedVariableEditor.SelectedVariable = SelectedVariable;
        }
    }
}
