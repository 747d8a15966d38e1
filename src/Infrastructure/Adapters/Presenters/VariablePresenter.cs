/*
 * Edits the single variable selected in the variables table. Setting SelectedVariable finds the
 * LoraVariableModel with the same id in the device model and loads its name, register, comment,
 * type, read/write function and register count into the bound fields. Edits are written to both
 * that model and the row view model. Type and mode changes go through ChangeVariableTypeService
 * and ChangeVariableModeService, and failures are shown as warnings. Whenever the type or register
 * count changes, the register validator's upper bound is recomputed so a multi-register variable
 * fits inside the device address range. Changes that can move registers raise
 * VariableRegisterWasAffected so the owner can revalidate every variable.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Validation;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;
using Jalmenex.InterfaceLora.Application;
using Jalmenex.InterfaceLora.Application.Commands;
using Jalmenex.InterfaceLora.Domain;
using Jalmenex.ProgrammableRelay;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Jalmenex.General;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Presenters;

internal sealed class VariablePresenter : ObservableObject
{
    private readonly LoraDeviceModel _deviceModel;
    /// <summary>
    /// Parallel to ModbusFunctionOptions: index 0 (Yes) is true and index 1 (No) is false. The read
    /// and write index setters depend on this order.
    /// </summary>
    private readonly IList<bool> _modbusFunctionValues;
    /// <summary>
    /// Parallel to RegisterCountOptions: index 0 means one register and index 1 means two.
    /// </summary>
    private readonly IList<int> _registerCountValues;
    /// <summary>
    /// Parallel to VariableTypeOptions. SelectedTypeIndex indexes both lists, so they must keep the
    /// same order and length.
    /// </summary>
    private readonly IList<VariableType> _variableTypeValues;
    private readonly ChangeVariableModeService _changeVariableModeService;
    private readonly ChangeVariableTypeService _changeVariableTypeService;
    private readonly UintValueValidator _registerAddressValidator;

    private const char Colon = ':';

    private VariableViewModel _selectedVariable;
    /// <summary>
    /// An index of -1 leaves the bound selector with no choice shown.
    /// </summary>
    private int _selectedVariableTypeIndex = -1;
    private int _readFunctionIndex = -1;
    private int _writeFunctionIndex = -1;
    private int _selectedRegisterCountIndex = -1;

    public event Action VariableRegisterWasAffected;

    public VariablePresenter(
        LoraDeviceModel deviceModel,
        ChangeVariableModeService changeVariableModeService,
        ChangeVariableTypeService changeVariableTypeService)
    {
        _deviceModel = deviceModel;
        _changeVariableModeService = changeVariableModeService;
        _changeVariableTypeService = changeVariableTypeService;

        // The range end is only the starting maximum. It is lowered through ChangeMaxValue for
        // variables that take more than one register.
        _registerAddressValidator = new UintValueValidator(
            deviceModel.RegisterAddressRange.StartAddress,
            deviceModel.RegisterAddressRange.EndAddress);

        // The pattern matches runs of non-digit characters.
        Register = new ValidatedParameterViewModel(
            string.Empty,
            $"{Properties.Resources.Register}{Colon}",
            _registerAddressValidator,
            UpdateRegisterAddressValue,
            new Regex("[^0-9]+"));

        // The pattern matches any text, including empty text.
        Name = new ValidatedParameterViewModel(
            string.Empty,
            $"{Properties.Resources.Name}{Colon}",
            new StringValueValidator(),
            UpdateNameValue,
            new Regex(".*"));
        // The name warning feeds CanChangeSelectedRow, so changes to it are relayed from here.
        Name.PropertyChanged += OnNamePropertyChanged;

        ModbusFunctionOptions =
            [
                Properties.Resources.Yes,
                Properties.Resources.No
            ];
        _modbusFunctionValues =
            [
                true,
                false
            ];

        RegisterCountOptions =
            [
                "1",
                "2"
            ];
        _registerCountValues =
            [
                1,
                2
            ];

        VariableTypeOptions =
            [
                ProgrammableRelay.Properties.Resources.String3,
                ProgrammableRelay.Properties.Resources.String4,
                ProgrammableRelay.Properties.Resources.String5
            ];

        _variableTypeValues =
        [
            ProgrammableRelay.VariableType.VT_BOOL,
            ProgrammableRelay.VariableType.VT_INT,
            ProgrammableRelay.VariableType.VT_FLOAT
        ];
    }

    public IReadOnlyList<string> ModbusFunctionOptions { get; }
    public IReadOnlyList<string> VariableTypeOptions { get; }
    public IReadOnlyList<string> RegisterCountOptions { get; }

    public VariableViewModel SelectedVariable
    {
        get => _selectedVariable;
        set
        {
            _selectedVariable = value;

            // The model is looked up by the row's id, so it is null both when the row is cleared
            // and when the device model no longer holds that variable.
            LoraVariableModel selectedVariableModel = SelectedVariableModel;
            if (selectedVariableModel == null || _selectedVariable == null)
            {
                _selectedVariableTypeIndex = -1;
                _readFunctionIndex = -1;
                _writeFunctionIndex = -1;
                // Warnings are hidden along with the values, so an emptied editor shows no error
                // left over from the previous variable.
                Register.Value = string.Empty;
                Register.IsWarningVisible = false;
                Name.Value = string.Empty;
                Name.IsWarningVisible = false;
            }
            else
            {
                // Any function code above zero counts as enabled and maps to index 0 (Yes); zero
                // maps to index 1 (No).
                _readFunctionIndex = _modbusFunctionValues.IndexOf(selectedVariableModel.GetReadFunction() > 0);
                _writeFunctionIndex = _modbusFunctionValues.IndexOf(selectedVariableModel.GetWriteFunction() > 0);
                // A register count other than 1 or 2 gives -1, which leaves the count selector
                // empty.
                _selectedRegisterCountIndex = _registerCountValues.IndexOf(selectedVariableModel.GetRegisterCount());
                _selectedVariableTypeIndex = _variableTypeValues.IndexOf(selectedVariableModel.Type);

                // The maximum is updated before Register.Value is set, so the loaded address is
                // checked against the bound for this variable's register count.
                _registerAddressValidator.ChangeMaxValue(GetRegisterAddressMaxValue());

                Register.Value = _selectedVariable.Register;
                Name.Value = _selectedVariable.Name;
            }

            // Every field of the editor can change at once, so each dependent binding is
            // refreshed.
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(Register));
            OnPropertyChanged(nameof(Comment));
            OnPropertyChanged(nameof(SelectedTypeIndex));
            OnPropertyChanged(nameof(ReadFunctionIndex));
            OnPropertyChanged(nameof(WriteFunctionIndex));
            OnPropertyChanged(nameof(RegisterCountIndex));
            OnPropertyChanged(nameof(IsRegisterCountVisible));
            OnPropertyChanged(nameof(CanEdit));
        }
    }

    public string SelectedTypeWarningMessage { get; set; } = string.Empty;

    public ValidatedParameterViewModel Name { get; }

    private void OnNamePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only the warning flag is relayed, because it is the only Name property that
        // CanChangeSelectedRow reads.
        if (e.PropertyName == nameof(ValidatedParameterViewModel.IsWarningVisible))
        {
            OnPropertyChanged(nameof(CanChangeSelectedRow));
        }
    }

    /// <summary>
    /// Callback from the Name editor. It writes the accepted text to both the domain model and the
    /// table row.
    /// </summary>
    private void UpdateNameValue(string value)
    {
        if (_selectedVariable == null)
        {
            return;
        }

        SelectedVariableModel.Name = value;
        _selectedVariable.Name = value;
    }

    public int SelectedTypeIndex
    {
        get => _selectedVariableTypeIndex;
        set
        {
            _selectedVariableTypeIndex = value;

            if (_selectedVariable == null)
            {
                return;
            }

            // The index picks the domain type from the parallel list, so an index outside 0 to 2
            // throws here.
            var variableType = _variableTypeValues[_selectedVariableTypeIndex];
            var command = new ChangeVariableTypeCommand(_selectedVariable.VariableId, variableType);
            var result = _changeVariableTypeService.ChangeType(command);

            if (result.IsSuccess)
            {
                IsSelectedTypeWarningVisible = false;
            }
            else
            {
                IsSelectedTypeWarningVisible = true;
                // The warning text is the first error returned by the service, or empty if there
                // is none.
                SelectedTypeWarningMessage = result.Errors.FirstOrDefault() ?? string.Empty;
                OnPropertyChanged(nameof(SelectedTypeWarningMessage));
            }

            // The count index resets to the first option (one register), and the row's type text
            // is updated from the selected option. Both happen whether or not the service accepted
            // the change.
            _selectedRegisterCountIndex = 0;
            _selectedVariable.Type = VariableTypeOptions[_selectedVariableTypeIndex];
            // The bound is recomputed from the model's current register count before the existing
            // address is passed through validation again.
            _registerAddressValidator.ChangeMaxValue(GetRegisterAddressMaxValue());

            EnforceRegisterAddressValidation();

            OnPropertyChanged(nameof(CanChangeSelectedRow));
            OnPropertyChanged(nameof(IsSelectedTypeWarningVisible));
            OnPropertyChanged(nameof(IsRegisterCountVisible));
            OnPropertyChanged(nameof(RegisterCountIndex));

            VariableRegisterWasAffected?.Invoke();
        }
    }

    public bool IsSelectedTypeWarningVisible { get; set; }
    /// <summary>
    /// A row change is allowed only when neither the type warning nor the name warning is showing.
    /// </summary>
    public bool CanChangeSelectedRow => !IsSelectedTypeWarningVisible && !Name.IsWarningVisible;
    public ValidatedParameterViewModel Register { get; }

    private void UpdateRegisterAddressValue(string value)
    {
        if (_selectedVariable == null)
        {
            return;
        }

        // The model stores the parsed number, while the row keeps the text as typed.
        SelectedVariableModel.Register = uint.Parse(value);
        _selectedVariable.Register = Register.Value;

        VariableRegisterWasAffected?.Invoke();
    }

    public int ReadFunctionIndex
    {
        get => _readFunctionIndex;
        set
        {
            _readFunctionIndex = value;

            if (_selectedVariable == null)
            {
                return;
            }

            // Index 0 (Yes) for reading means Read mode; No means Write mode.
            var mode = value == 0 ? VariableMode.Read : VariableMode.Write;
            var command = new ChangeVariableModeCommand(_selectedVariable.VariableId, mode);
            var result = _changeVariableModeService.Change(command);
            if (result.IsSuccess)
            {
                // The mode service can rename the variable, so the returned name is copied to the
                // name editor, which passes it on to the row.
                Name.Value = result.Value;
                OnPropertyChanged(nameof(Name));
            }

            // Read and write are mutually exclusive, so the other index is set to the opposite
            // choice. For example, picking Yes (0) for read sets write to No (1). The backing
            // field is set directly so the WriteFunctionIndex setter does not call the mode
            // service a second time.
            _writeFunctionIndex = value == 0 ? 1 : 0;
            OnPropertyChanged(nameof(WriteFunctionIndex));

            VariableRegisterWasAffected?.Invoke();
        }
    }

    public int WriteFunctionIndex
    {
        get => _writeFunctionIndex;
        set
        {
            _writeFunctionIndex = value;

            if (_selectedVariable == null)
            {
                return;
            }

            // This mirrors ReadFunctionIndex: Yes (0) for write means Write mode, No means Read
            // mode.
            var mode = value == 0 ? VariableMode.Write : VariableMode.Read;
            var command = new ChangeVariableModeCommand(_selectedVariable.VariableId, mode);
            var result = _changeVariableModeService.Change(command);
            if (result.IsSuccess)
            {
                Name.Value = result.Value;
                OnPropertyChanged(nameof(Name));
            }

            // The backing field is set, not the property, so the ReadFunctionIndex setter is not
            // re-entered.
            _readFunctionIndex = value == 0 ? 1 : 0;
            OnPropertyChanged(nameof(ReadFunctionIndex));

            VariableRegisterWasAffected?.Invoke();
        }
    }

    public int RegisterCountIndex
    {
        get => _selectedRegisterCountIndex;
        set
        {
            _selectedRegisterCountIndex = value;

            LoraVariableModel selectedVariableModel = SelectedVariableModel;
            if (selectedVariableModel == null)
            {
                return;
            }

            // Index 0 means one register and index 1 means two; any other index throws.
            int registerCount = _registerCountValues[_selectedRegisterCountIndex];
            selectedVariableModel.SetRegisterCount(registerCount);

            // Lowering the bound and then revalidating flags an address that no longer fits. With
            // EndAddress 100, choosing two registers sets the maximum to 99, so a register of 100
            // goes out of range.
            _registerAddressValidator.ChangeMaxValue(GetRegisterAddressMaxValue());
            EnforceRegisterAddressValidation();

            VariableRegisterWasAffected?.Invoke();
        }
    }

    /// <summary>
    /// Bool has a single register, so the count choice appears only for INT and FLOAT.
    /// </summary>
    public bool IsRegisterCountVisible
    {
        get
        {
            // The type is null when nothing is selected, which gives false.
            VariableType? type = SelectedVariableModel?.Type;
            return type is VariableType.VT_INT or VariableType.VT_FLOAT;
        }
    }

    public string Comment
    {
        get => SelectedVariableModel?.Comment ?? string.Empty;
        set
        {
            LoraVariableModel selectedVariableModel = SelectedVariableModel;
            if (selectedVariableModel == null)
            {
                return;
            }

            selectedVariableModel.Comment = value;
            _selectedVariable.Comment = value;
        }
    }

    /// <summary>
    /// The model is found by a linear search over the device model on every access, so it always
    /// reflects the current variable list rather than a stored reference.
    /// </summary>
    private LoraVariableModel SelectedVariableModel
    {
        get
        {
            if (_selectedVariable == null)
            {
                return null;
            }

            return _deviceModel.Variables.FirstOrDefault(item => item.VariableId == _selectedVariable.VariableId);
        }
    }

    public bool CanEdit => _selectedVariable != null;

    /// <summary>
    /// This is the highest start address that leaves room for every register of the variable:
    /// EndAddress - count + 1. For example, EndAddress 65535 with count 2 gives 65534. With no
    /// selection the count defaults to 1, so the maximum is EndAddress itself.
    /// </summary>
    private uint GetRegisterAddressMaxValue()
    {
        int count = SelectedVariableModel?.GetRegisterCount() ?? 1;
        return _deviceModel.RegisterAddressRange.EndAddress - (uint)count + 1;
    }

    private void EnforceRegisterAddressValidation()
    {
        // Assigning the current text back sends it through the Register.Value setter again after
        // the maximum has changed.
        Register.Value = Register.Value;
    }

    /// <summary>
    /// Each label is the localized resource text followed by a colon.
    /// </summary>
    public string TypeDescription => $"{Properties.Resources.Type}{Colon}";
    public string ReadFunctionDescription => $"{Properties.Resources.ReadFunction}{Colon}";
    public string WriteFunctionDescription => $"{Properties.Resources.WriteFunction}{Colon}";
    public string RegisterCountDescription => $"{Properties.Resources.RegisterCount}{Colon}";
    public string CommentDescription => $"{Properties.Resources.Comment}{Colon}";
}
