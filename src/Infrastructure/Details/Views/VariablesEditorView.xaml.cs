/*
 * Code-behind for the variables editor control; it only loads the markup through
 * InitializeComponent, so its layout and any behavior hooks come from there.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Presenters;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Views;

public partial class VariablesEditorView : UserControl
{
    public VariablesEditorView()
    {
        InitializeComponent();
    }
}
