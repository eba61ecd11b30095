/*
 * Checks that a UPS is reported present, reads a delay in seconds from the console and asks the
 * native layer to turn the UPS off after it; returns 1 for a missing UPS or bad input.
 */
using System;
using VALVINOR.Adi.Interop;

namespace VALVINOR.Adi
{
    class UpsOff
    {
        static int Main()
        {
            bool exists = false;
            // A failed query counts as no UPS, even if exists was set.
            if (!NativeMethods.AdiGetHardwareValue(HardwareValue.UpsExists, ref exists) || !exists)
            {
                Console.WriteLine("UPS does not exist.");
                return 1;
            }

            const int minDelay = 10;
            const int maxDelay = 1200;
            Console.WriteLine("Enter delay time in seconds (10 to 1200): ");
            int time;
            // Non-numeric input fails here, and so does 9 or 1201.
            if (!Int32.TryParse(Console.ReadLine(), out time) || time < minDelay || time > maxDelay)
            {
                Console.WriteLine("ERROR: invalid value");
                return 1;
            }

            if (!NativeMethods.AdiShutdownUps(time))
                Console.WriteLine("ERROR: can't shutdown UPS (error {0})", NativeMethods.AdiGetLastError());
            else
                Console.WriteLine("WARNING: UPS will be turned off in {0} seconds!", time);

            // This returns 0 even when the shutdown request fails.
            return 0;
        }
    }
}
