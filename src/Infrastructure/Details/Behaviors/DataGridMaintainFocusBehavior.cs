/*
 * Puts keyboard focus back on a DataGrid and its selected row after the selection moves away from
 * an item, unless the change came from a right mouse button press. A flag set in the right-button
 * preview carries that exception across the two events. The next selection change or an
 * Input-priority dispatcher callback clears the flag, whichever runs first. Focus is queued on the
 * dispatcher at Input priority, so it runs after the selection change has finished, and only while
 * the grid is loaded and has a selection.
 */
using System;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using static System.Windows.Application;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Behaviors;

public class DataGridMaintainFocusBehavior : Behavior<DataGrid>
{
    /// <summary>
    /// True from a right-button press until the first following selection change or the queued
    /// reset, whichever runs first.
    /// </summary>
    private bool _isRightClickInProgress;
    
    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.SelectionChanged += OnSelectionChanged;
        AssociatedObject.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;
    }


    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.SelectionChanged -= OnSelectionChanged;
        AssociatedObject.PreviewMouseRightButtonDown -= OnPreviewMouseRightButtonDown;
    }

    private void OnPreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // A right click may change selection; that one change must not steal focus from the
        // context menu. A click that changes nothing must not skip a later change, so the flag is
        // also cleared once the click has been handled.
        _isRightClickInProgress = true;
        AssociatedObject.Dispatcher.BeginInvoke(new Action(() => _isRightClickInProgress = false),
            System.Windows.Threading.DispatcherPriority.Input);
    }

    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_isRightClickInProgress)
        {
            _isRightClickInProgress = false;
            return;
        }

        // A change with no removed items, such as selecting into an empty selection, does not move
        // focus.
        if (e.RemovedItems is not null && e.RemovedItems.Count > 0)
        {
            AssociatedObject.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    if (!AssociatedObject.IsLoaded || AssociatedObject.SelectedItem is null)
                        return;
                    
                    AssociatedObject.Focus();
                    // Focus sets logical focus, and Keyboard.Focus makes the grid the keyboard
                    // target as well.
                    System.Windows.Input.Keyboard.Focus(AssociatedObject);
                    
                    // When the selected row has a generated container, focus moves on to that row.
                    if (AssociatedObject.ItemContainerGenerator.ContainerFromItem(AssociatedObject.SelectedItem) is DataGridRow row)
                        row.Focus();
                }),
                System.Windows.Threading.DispatcherPriority.Input);
        }
    }
    
}
