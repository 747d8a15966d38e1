/*
 * Creates a Windows Forms ElementHost that shows a ParametersDescriptionView bound to a view model
 * carrying the given parameters name, so the view can sit in a Windows Forms layout.
 */
using System.Windows.Forms.Integration;
using System.Windows.Media;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;
using Jalmenex.InterfaceLora.Infrastructure.Details.Views;
using Application = System.Windows.Application;

namespace Jalmenex.InterfaceLora.Infrastructure.Details;

internal sealed class ParametersDescriptionViewFactory
{
    public ElementHost CreateView(string parametersName)
    {
        var viewModel = new ParametersDescriptionViewModel()
        {
            ParametersType = parametersName,
        };
        var headerView = new ParametersDescriptionView()
        {
            DataContext = viewModel,
        };

        var headerViewHost = new ElementHost
        {
            Dock = System.Windows.Forms.DockStyle.Fill
        };

        // The view is added to the host's container later, at Background priority, not inside this
        // call.
        headerView.Dispatcher.BeginInvoke(
            System.Windows.Threading.DispatcherPriority.Background,
            () => headerViewHost.HostContainer.Children.Add(headerView));

        // Height is 50 units scaled by vertical DPI; at a scale of 1.5 that gives 75 pixels.
        headerViewHost.Height = (int)(50 * VisualTreeHelper.GetDpi(headerView).DpiScaleY);

        return headerViewHost;
    }
}
