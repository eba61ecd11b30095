/*
 * Reads the UPS low-battery shutdown time, prompts for a new value in seconds and writes it back;
 * exits with 0 on success, or 1 if no UPS, a failed hardware call or bad input.
 */
using System;
using VALVINOR.Adi.Interop;

namespace VALVINOR.Adi
{
    internal class UpsUset
    {
        // START OF PROGRAM
        private static int Main(string[] args)
        {
            bool bUps = false;
            // A failed query is reported the same as an absent UPS.
            if (!NativeMethods.AdiGetHardwareValue(HardwareValue.UpsExists, ref bUps) || !bUps)
            {
                Console.WriteLine("UPS does not exist");
                return 1;
            }

            short low_batt_shutdown = 0;
            if (!NativeMethods.AdiGetHardwareValue(HardwareValue.UPS_Low_Battery_Shutdown, ref low_batt_shutdown))
            {
                Console.WriteLine("ERROR: can't get low battery shutdown time (error {0})", NativeMethods.AdiGetLastError());
                return 1;
            }
            Console.WriteLine("Low battery shutdown time: {0} sec", low_batt_shutdown);

            Console.WriteLine("Enter low battery time in seconds (10 to 1200): ");
            // Non-numeric or out-of-range input such as 5 or 1500 is rejected before any write.
            if (!short.TryParse(Console.ReadLine(), out low_batt_shutdown) ||
                low_batt_shutdown < 10 || low_batt_shutdown > 1200)
            {
                Console.WriteLine("ERROR: invalid value");
                return 1;
            }

            if (!NativeMethods.AdiSetHardwareValue(HardwareValue.UPS_Low_Battery_Shutdown, low_batt_shutdown))
            {
                Console.WriteLine("ERROR: can't set low battery shutdown time (error {0})", NativeMethods.AdiGetLastError());
                return 1;
            }

            return 0;
        }
    }
}
