/*
 * User control for one validated parameter. Its code-behind loads the markup and exposes two
 * dependency properties, Orientation and TextInputWidth, that markup can set or bind.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Views;

public partial class ValidatedParameterView : UserControl
{
    public ValidatedParameterView()
    {
        InitializeComponent();
    }

    #region Dependency Properties.

    /// <summary>
    /// Orientation is Horizontal unless set.
    /// </summary>
    public static readonly DependencyProperty OrientationProperty =
        DependencyProperty.Register(
            nameof(Orientation),
            typeof(Orientation),
            typeof(ValidatedParameterView),
            new PropertyMetadata(Orientation.Horizontal));

    public Orientation Orientation
    {
        get => (Orientation)GetValue(OrientationProperty) ;
        set => SetValue(OrientationProperty, value);
    }

    /// <summary>
    /// Defaults to 100 device-independent units.
    /// </summary>
    public static readonly DependencyProperty TextInputWidthProperty =
        DependencyProperty.Register(
            nameof(TextInputWidth),
            typeof(double),
            typeof(ValidatedParameterView),
            new PropertyMetadata(100.0));

    public double TextInputWidth
    {
        get => (double)GetValue(TextInputWidthProperty);
        set => SetValue(TextInputWidthProperty, value);
    }

    #endregion
}
