using Jalmenex.ProgrammableRelay;
using Jalmenex.ProgrammableRelay.Properties;

namespace Jalmenex.InterfaceLora.Infrastructure.Adapters;

internal static class VariableTypeConverter
{
    /// <summary>
    /// INT and SHORT share one display string; any type outside the three listed throws.
    /// </summary>
    public static string GetDisplayedType(VariableType variableType) => variableType switch
    {
        VariableType.VT_BOOL => Resources.String3,
        VariableType.VT_INT or VariableType.VT_SHORT => Resources.String4,
        VariableType.VT_FLOAT => Resources.String5,
        _ => throw new ArgumentOutOfRangeException(nameof(variableType), variableType, null)
    };
}
