namespace Microsoft.CodeAnalysis
{
    using global::System;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Module | AttributeTargets.Interface | AttributeTargets.Delegate)]
    [Embedded]
#if MICROSOFT_CODEANALYSIS_PUBLIC_EMBEDDEDATTRIBUTE || EMBED_ATTRIBUTES
	public
#else
    internal
#endif
        sealed class EmbeddedAttribute : Attribute
    {
    }
}
