/*
 * Supplies a section header made of a fixed resource label followed by the parameters type.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Jalmenex.InterfaceLora.Properties;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters.ViewModels;

internal sealed class ParametersDescriptionViewModel : ObservableObject
{
    /// <summary>
    /// Computed on each read, with a space between the two parts. ParametersType is init-only, so
    /// the header never changes after construction and needs no change notification.
    /// </summary>
    public string Header => Resources.InterfaceDescription + " " + ParametersType;

    public string ParametersType { get; init; } = string.Empty;
}
