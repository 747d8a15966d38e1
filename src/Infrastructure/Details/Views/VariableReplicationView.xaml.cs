/*
 * Dialog window for replication settings that closes with a true result when OK is clicked.
 */
using System.Windows;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Views;

public partial class VariableReplicationView : Window
{
    public VariableReplicationView()
    {
        InitializeComponent();
    }

    private void OnOkButtonClick(object sender, RoutedEventArgs e)
    {
        // Setting DialogResult closes the window and makes ShowDialog return true.
        DialogResult = true;
    }
}
