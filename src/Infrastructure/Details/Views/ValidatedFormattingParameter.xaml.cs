/*
 * Code-behind for the validated formatting parameter control; it only loads its markup.
 */
using System.Windows.Controls;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Views;

public partial class ValidatedFormattingParameter : UserControl
{
    public ValidatedFormattingParameter()
    {
        InitializeComponent();
    }
}
