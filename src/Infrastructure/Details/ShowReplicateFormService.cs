/*
 * Shows the variable replication dialog modally and turns the user's answer into a Result. The
 * presenter is seeded with the variable name and minimum address step from the command, and its
 * fields are read back only when the dialog returns true.
 */
using Jalmenex.General;
using Jalmenex.InterfaceLora.Application;
using Jalmenex.InterfaceLora.Application.BoundaryObjects;
using Jalmenex.InterfaceLora.Application.Commands;
using Jalmenex.InterfaceLora.Infrastructure.Adapters.Presenters;
using Jalmenex.InterfaceLora.Infrastructure.Details.Views;

namespace Jalmenex.InterfaceLora.Infrastructure.Details;

internal sealed class ShowReplicateFormService: IShowReplicateFormService
{
    public Result<VariableReplicationData> Show(ShowReplicationFormCommand command)
    {
        var viewModel = new VariableReplicationPresenter(command.VariableName, command.MinAddressStep);
        var view = new VariableReplicationView()
        {
            DataContext = viewModel,
        };

        if (view.ShowDialog() == true)
        {
            var replicationData = new VariableReplicationData(viewModel.BaseVariableName, viewModel.StartNumber,
                viewModel.Count, viewModel.AddressStep);
            return Result<VariableReplicationData>.Success(replicationData);
        }

        // Closing the window any other way makes ShowDialog return false, which gives Failure with
        // no data.
        return Result<VariableReplicationData>.Failure();
    }
}
