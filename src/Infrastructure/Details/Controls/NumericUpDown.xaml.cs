/*
 * A numeric spinner control whose Value is kept between Minimum and Maximum by a coerce callback,
 * with buttons that add or subtract Step. Changing Minimum or Maximum re-runs that coercion, so
 * Value follows the range. The increase and decrease handlers go through the same property setter
 * and are clamped the same way. InvalidInputPattern holds a regex of rejected characters, by
 * default anything that is not a digit.
 */
using System.Dynamic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Microsoft.Win32;
using Path = System.Windows.Shapes.Path;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Controls;

public partial class NumericUpDown : UserControl
{
    public NumericUpDown()
    {
        InitializeComponent();
    }

    #region Dependency Properties;

    /// <summary>
    /// Value binds two-way by default and is clamped by ChangeValue on every set and whenever
    /// Minimum or Maximum changes.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(
            name: nameof(Value), 
            propertyType: typeof(double),
            ownerType: typeof(NumericUpDown),
            typeMetadata: new FrameworkPropertyMetadata(0.0, 
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, propertyChangedCallback: null,
                coerceValueCallback: ChangeValue));

    public double Value
    {
        get => (double)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    /// <summary>
    /// Together with the Maximum default, this gives a range of 0 to 100 unless set.
    /// </summary>
    public static readonly DependencyProperty MinimumProperty =
        DependencyProperty.Register(
            name: nameof(Minimum),
            propertyType: typeof(double),
            ownerType: typeof(NumericUpDown),
            typeMetadata: new PropertyMetadata(0.0, OnRangeChanged));

    public double Minimum
    {
        get => (double)GetValue(MinimumProperty);
        set => SetValue(MinimumProperty, value);
    }

    public static readonly DependencyProperty MaximumProperty =
        DependencyProperty.Register(
            name: nameof(Maximum),
            propertyType: typeof(double),
            ownerType: typeof(NumericUpDown),
            typeMetadata: new PropertyMetadata(100.0, OnRangeChanged));

    public double Maximum
    {
        get => (double)GetValue(MaximumProperty);
        set => SetValue(MaximumProperty, value);
    }

    public static readonly DependencyProperty StepProperty =
        DependencyProperty.Register(
            name: nameof(Step),
            propertyType: typeof(double),
            ownerType: typeof(NumericUpDown),
            typeMetadata: new PropertyMetadata(1.0));

    public double Step
    {
        get => (double)GetValue(StepProperty);
        set => SetValue(StepProperty, value);
    }
    #region Input regex.

    /// <summary>
    /// The default Regex is created once and shared as the default value by every NumericUpDown.
    /// </summary>
    public static readonly DependencyProperty InvalidInputPatternProperty =
        DependencyProperty.Register(
            name: nameof(InvalidInputPattern), 
            propertyType: typeof(Regex),
            ownerType: typeof(NumericUpDown),
            typeMetadata: new PropertyMetadata(new Regex(@"[^0-9]+")));

    public Regex InvalidInputPattern
    {
        get => (Regex)GetValue(InvalidInputPatternProperty);
        set => SetValue(InvalidInputPatternProperty, value);
    }

    #endregion

    #endregion

    #region Coerce value.

    /// <summary>
    /// Clamps the proposed value: with Minimum 0 and Maximum 100, 120 becomes 100 and -5 becomes 0.
    /// If Minimum exceeds Maximum, the Maximum check runs last and wins, so with 10 and 5 a value
    /// of 7 becomes 10 and then 5.
    /// </summary>
    private static object ChangeValue(DependencyObject d, object baseValue)
    {
        var numericUpDown = (NumericUpDown)d;
        var value = (double)baseValue;
        if (value < numericUpDown.Minimum)
            value = numericUpDown.Minimum;

        if (value > numericUpDown.Maximum)
            value = numericUpDown.Maximum;

        return value;
    }

    private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Coercion starts again from the base value, so narrowing the range clamps Value and
        // widening it restores the value. For example, set Value to 80 and Maximum to 50 and Value
        // becomes 50; set Maximum back to 100 and Value is 80 again.
        d.CoerceValue(ValueProperty);
    }

    #endregion

    #region Events handlers.

    private void Increase_Click(object sender, RoutedEventArgs e)
    {
        // At Maximum the sum is clamped back, so repeated clicks leave Value at Maximum.
        Value += Step;
    }

    private void Decrease_Click(object sender, RoutedEventArgs e)
    {
        // Likewise, repeated clicks stop at Minimum.
        Value -= Step;
    }


    #endregion
}
