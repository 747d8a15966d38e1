using Jalmenex.ProgrammableRelay;
using Jalmenex.ProgrammableRelay.Properties;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters;

internal static class VariableTypeConverter
{
    /// <summary>
    /// Int32 and UInt32 share one display string; any type outside the three listed throws.
    /// </summary>
    public static string GetDisplayedType(VariableType variableType) => variableType switch
    {
        VariableType.Bool => Resources.String3,
        VariableType.Int32 or VariableType.UInt32 => Resources.String4,
        VariableType.Float32 => Resources.String5,
        _ => throw new ArgumentOutOfRangeException(nameof(variableType), variableType, null)
    };
}
