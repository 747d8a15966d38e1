/*
 * Code-behind for the network parameters control; it only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Views;

public partial class NetworkParametersView : UserControl
{
    public NetworkParametersView()
    {
        InitializeComponent();
    }
}
