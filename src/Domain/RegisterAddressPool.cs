/*
 * Finds free register addresses within a LoRa device's register range, based on the registers its
 * variables already occupy; a two-register variable occupies its register and the next one. It
 * only computes addresses and never changes the device or its variables.
 */
namespace Jalmenex.InterfaceLora.Domain
{
    internal sealed class RegisterAddressPool
    {
        public bool TryGetFirstAvailableAddress(LoraDeviceModel device, out uint address)
        {
            // Example: range 100 to 103, with a two-register variable at 100 and a one-register
            // variable at 102, gives taken {100, 101, 102}, so the scan returns 103; with every
            // address taken, address is set to 0 and the result is false.
            var takenRegisterAddresses = device
                .Variables
                .SelectMany(GetReservedRegisterAddresses)
                .ToHashSet();

            address = device.RegisterAddressRange.StartAddress;
            while (address <= device.RegisterAddressRange.EndAddress)
            {
                if (!takenRegisterAddresses.Contains(address))
                {
                    return true;
                }

                address++;
            }

            address = 0;
            return false;
        }

        public bool TryReserveAddressRange(
            LoraDeviceModel device,
            LoraVariableModel variable,
            int addressesCount,
            uint addressStep,
            out uint[] addresses)
        {
            addresses = new uint[addressesCount];
            var registerCount = variable.GetRegisterCount();
            // Only variables with the same Mode count as taken, so a read and a write variable may
            // use the same register number.
            var reservedAddresses = device.Variables
                .Where(item => item.Mode == variable.Mode)
                .SelectMany(GetReservedRegisterAddresses)
                .ToHashSet();

            // Candidates start one step after the variable's own register. Example: Register 10,
            // step 2, count 3, with 14 taken: 12 is accepted, 14 is skipped, then 16 and 18 fill
            // the array.
            var nextAddress = variable.Register;
            for (uint i = 0; i < addressesCount; i++)
            {
                nextAddress += addressStep;
                // Returns false as soon as a candidate, or for two-register variables its second
                // register, passes EndAddress; the array may then be partly filled.
                if (CheckFirstAddressOutOfDeviceRange())
                {
                    return false;
                }

                if (CheckAddressIsReserved())
                {
                    // A taken address does not use up a slot: i is stepped back so that the same
                    // slot is retried with the next candidate.
                    i--;
                    continue;
                }

                addresses[i] = nextAddress;
            }

            return true;

            bool CheckFirstAddressOutOfDeviceRange()
            {
                return registerCount == 1
                    ? nextAddress > device.RegisterAddressRange.EndAddress
                    : nextAddress > device.RegisterAddressRange.EndAddress ||
                    (nextAddress + 1) > device.RegisterAddressRange.EndAddress;
            }

            bool CheckAddressIsReserved()
            {
                return registerCount == 1
                    ? reservedAddresses.Contains(nextAddress)
                    : reservedAddresses.Contains(nextAddress) ||
                    nextAddress > device.RegisterAddressRange.EndAddress ||
                    reservedAddresses.Contains(nextAddress + 1) ||
                    (nextAddress + 1) > device.RegisterAddressRange.EndAddress;
            }
        }

        private static IEnumerable<uint> GetReservedRegisterAddresses(LoraVariableModel variable)
        {
            yield return variable.Register;
            if (variable.GetRegisterCount() == 2)
            {
                yield return variable.Register + 1;
            }
        }
    }
}
