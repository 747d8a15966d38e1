/*
 * Immutable inclusive register range, compared by value through its start and end addresses.
 */
using DomainTemplates;

namespace Jalmenex.InterfaceLora.Domain
{
    internal sealed class RegisterAddressRange : ValueObject<RegisterAddressRange>
    {
        public RegisterAddressRange(uint startAddress, uint registerCount)
        {
            StartAddress = startAddress;
            // The end address is inclusive: a start of 100 with 16 registers gives the range 100
            // to 115.
            EndAddress = startAddress + registerCount - 1;
        }

        public uint StartAddress { get; }

        public uint EndAddress { get; }

        protected override IEnumerable<object?> GetEqualityAttributes()
        {
            yield return StartAddress;
            yield return EndAddress;
        }
    }
}
