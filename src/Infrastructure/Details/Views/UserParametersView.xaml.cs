/*
 * Code-behind for the user parameters control; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Views;

public partial class UserParametersView : UserControl
{
    public UserParametersView()
    {
        InitializeComponent();
    }
}
