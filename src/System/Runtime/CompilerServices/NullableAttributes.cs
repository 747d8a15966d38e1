namespace System.Runtime.CompilerServices
{
    using global::System;
    using global::System.Collections.Generic;
    using global::Microsoft.CodeAnalysis;

    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field |
        AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue |
        AttributeTargets.GenericParameter,
        AllowMultiple = false, Inherited = false)]
    [Embedded]
    #if SYSTEM_PUBLIC_NULLABLEATTRIBUTE
	public
    #else
    internal
        #endif
        sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte flag)
        {
            this.NullableFlags = new byte[1] { flag };
        }

        public NullableAttribute(byte[] nullableFlags)
        {
            this.NullableFlags = nullableFlags;
        }
    }




    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface |
        AttributeTargets.Delegate,
        AllowMultiple = false, Inherited = false)]
    [Embedded]
    #if SYSTEM_PUBLIC_NULLABLEATTRIBUTE
	public
    #else
    internal
        #endif
        sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte flag)
        {
            this.Flag = flag;
        }
    }

}
