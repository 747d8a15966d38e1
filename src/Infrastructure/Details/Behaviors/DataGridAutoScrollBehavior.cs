/*
 * Keeps the selected row of a DataGrid in view. Whenever the selection changes to a non-null item,
 * it queues a scroll to that item on the grid's dispatcher at ContextIdle priority, so the scroll
 * runs after layout and other pending work have settled. The handler is hooked in OnAttached and
 * removed in OnDetaching.
 */
using System;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using static System.Windows.Application;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Behaviors;

public sealed class DataGridAutoScrollBehavior : Behavior<DataGrid>
{
    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.SelectionChanged += OnSelectionChanged;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.SelectionChanged -= OnSelectionChanged;
    }

    private void OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // A cleared selection leaves the scroll position as it is.
        if (AssociatedObject.SelectedItem is null)
            return;

        AssociatedObject
            .Dispatcher
            .BeginInvoke(new Action(() =>
                {
                    AssociatedObject.ScrollIntoView(AssociatedObject.SelectedItem);
                    // ContainerFromItem returns null when the row has no generated container, and
                    // then only the ScrollIntoView call applies.
                    if (AssociatedObject.ItemContainerGenerator.ContainerFromItem(AssociatedObject.SelectedItem) is
                        DataGridRow row)
                    {
                        row.BringIntoView();
                    }
                }),
                System.Windows.Threading.DispatcherPriority.ContextIdle);
    }
}
