/*
 * Code-behind for the parameters description control, which only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Views;

public partial class ParametersDescriptionView : UserControl
{
    public ParametersDescriptionView()
    {
        InitializeComponent();
    }
}
