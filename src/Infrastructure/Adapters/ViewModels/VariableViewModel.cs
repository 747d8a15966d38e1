/*
 * Holds one variable's display fields for a list or grid. Each setter raises a change for its own
 * property on every assignment, even when the value is unchanged.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;

internal sealed class VariableViewModel : ObservableObject
{
    /// <summary>
    /// Backing values start as null, except the validity flag, which the constructor sets to true.
    /// </summary>
    private string _name { get; set; }

    private string _type { get; set; }

    private string _register { get; set; }

    private string _comment { get; set; }

    private bool _isValid { get; set; }

    public VariableViewModel()
    {
        _isValid = true;
    }

    /// <summary>
    /// Init-only, so it identifies the same variable for the whole life of the row.
    /// </summary>
    public Guid VariableId { get; init; }

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    public string Type
    {
        get => _type;
        set
        {
            _type = value;
            OnPropertyChanged(nameof(Type));
        }
    }

    public string Register
    {
        get => _register;
        set
        {
            _register = value;
            OnPropertyChanged(nameof(Register));
        }
    }

    public string Comment
    {
        get => _comment;
        set
        {
            _comment = value;
            OnPropertyChanged(nameof(Comment));
        }
    }

    public bool IsValid
    {
        get => _isValid;
        set
        {
            _isValid = value;
            OnPropertyChanged(nameof(IsValid));
        }
    }
}
