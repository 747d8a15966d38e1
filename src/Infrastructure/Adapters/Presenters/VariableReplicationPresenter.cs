/*
 * Holds the choices for replicating a variable: base name, start number, number of copies and
 * address step. The defaults are one copy numbered from 1, with the step at the given minimum.
 * MinParameterValue and MaxParameterValue expose the fixed bounds 1 and 100. The settable
 * properties raise no change notifications, so values set in code are not pushed to bound
 * controls.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.Presenters;

internal class VariableReplicationPresenter : ObservableObject
{
    private const char Colon = ':';

    public VariableReplicationPresenter(string baseVariableName, int minAddressStep)
    {
        BaseVariableName = baseVariableName;
        MinAddressStep = minAddressStep;

        Count = 1;
        StartNumber = 1;
        AddressStep = minAddressStep;
    }

    public string BaseVariableName { get; set; }
    public int StartNumber { get; set; }
    public int Count { get; set; }
    public int AddressStep { get; set; }

    public int MinAddressStep { get; }
    public int MinParameterValue => 1;
    public int MaxParameterValue => 100;

    public string NameDescription => $"{Properties.Resources.Name}{Colon}";
    public string StartNumberDescription => $"{Properties.Resources.StartNumber}{Colon}";
    public string CountDescription => $"{Properties.Resources.Count}{Colon}";
    public string AddressStepDescription => $"{Properties.Resources.AddressStep}{Colon}";
}
