/*
 * Each key press other than Q fetches the CMOS battery state through the native interop call and
 * prints it, or prints the native error code when the call fails.
 */
using System;

using VALVINOR.Adi.Interop;

namespace VALVINOR.Adi
{
    internal class BatteryState
    {
        private static int Main()
        {
            Console.WriteLine("Press return to read the CMOS battery state - quit with 'q'...");

            CmosBatteryState cmosBatteryState = default(CmosBatteryState);
            // Any key except Q, not only return, starts a read; passing true stops the key being
            // echoed.
            while (Console.ReadKey(true).Key != ConsoleKey.Q)
            {
                if (!NativeMethods.AdiGetHardwareValue(HardwareValue.CmosBatteryState, ref cmosBatteryState))
                {
                    Console.WriteLine(String.Format("ERROR: can't get CMOS battery state (error {0})", NativeMethods.AdiGetLastError()));
                    continue;
                }
                Console.WriteLine("CMOS battery state: " + cmosBatteryState.ToString().ToLower());
            }

            return 0;
        }
    }
}
