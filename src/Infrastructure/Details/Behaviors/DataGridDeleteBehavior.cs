/*
 * Turns the Delete key on a DataGrid into a call of a bindable ICommand, passing the selected item
 * as the parameter. The key is caught in PreviewKeyDown, before the grid's own handling. It is
 * marked handled only when the command accepts the item, so in every other case the grid still
 * processes Delete itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Behaviors;

public class DataGridDeleteBehavior : Behavior<DataGrid>
{
    public static readonly DependencyProperty DeleteCommandProperty =
        DependencyProperty.Register(
            nameof(DeleteCommand),
            typeof(ICommand),
            typeof(DataGridDeleteBehavior));

    public ICommand? DeleteCommand
    {
        get => (ICommand)GetValue(DeleteCommandProperty);
        set => SetValue(DeleteCommandProperty, value);
    }
    

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
    }
    
    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
    }

    private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        // Key presses that an earlier preview handler has already handled are left alone.
        if (e.Key != Key.Delete || e.Handled)
            return;

        if (AssociatedObject.SelectedItem is null || DeleteCommand?.CanExecute(AssociatedObject.SelectedItem) != true)
            return;

        // Marking the event handled first stops it from reaching the grid's own Delete handling
        // for the same key press.
        e.Handled = true;
        DeleteCommand.Execute(AssociatedObject.SelectedItem);
    }
}
