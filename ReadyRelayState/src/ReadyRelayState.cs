/*
 * Reads the ready relay state of modules 1 and 2 through the native interop layer, then toggles
 * both relays on each key press other than Q, reading each one back after the write. The two local
 * state flags carry the last known value between loop passes, so each toggle inverts whatever was
 * last read or set. The exit code is 1 when neither first read succeeds, otherwise 0.
 */
using System;
using VALVINOR.Adi.Interop;

namespace VALVINOR.Adi
{
    class ReadyRelayState
    {
        static int Main()
        {
            // remember any module's state
            bool bConnected = false;

            // get and remember the ready relay's state on IF1
            bool bState = false;
            if (NativeMethods.AdiGetModuleHardwareValue(ModuleHardwareValue.LightningReady,
                ModuleNumber.Number1, 0, ref bState))
            {
                Console.WriteLine("Relay state IF1: " + (bState ? "True" : "False"));
                // A successful read on either module is enough to go on; a module whose read
                // failed is still toggled in the loop, starting from false.
                bConnected = true;
            }
            else
            {
                Console.WriteLine("ERROR: can't get IF1 relay state (error {0})",
                    NativeMethods.AdiGetLastError());
            }

            // get and remember the ready relay's state on IF2
            bool bState2 = false;
            if (NativeMethods.AdiGetModuleHardwareValue(ModuleHardwareValue.LightningReady,
                ModuleNumber.Number2, 0, ref bState2))
            {
                Console.WriteLine("Relay state IF2: " + (bState2 ? "True" : "False"));
                bConnected = true;
            }
            else
            {
                Console.WriteLine("ERROR: can't get IF2 relay state (error {0})",
                    NativeMethods.AdiGetLastError());
            }

            // no connection to any module?
            if (!bConnected)
            {
                // Neither module answered, so no relay is ever written.
                return (1);
            }

            // enter the toggle loop
            Console.WriteLine("Press return to toggle the relay - quit with 'q'...");
            // ReadKey(true) does not echo the key; any key but Q, in either case since Key is
            // compared rather than the character, toggles both relays.
            while (Console.ReadKey(true).Key != ConsoleKey.Q)
            {
                // toggle IF 1
                bState = !bState;
                // Inverts the last known state, e.g. true becomes false; if the write fails,
                // bState keeps the inverted value unless the read-back succeeds and overwrites it.
                if (!NativeMethods.AdiSetModuleHardwareValue(ModuleHardwareValue.LightningReady,
                    ModuleNumber.Number1, 0, bState))
                {
                    Console.WriteLine("ERROR: can't set IF1 relay state (error {0})",
                        NativeMethods.AdiGetLastError());
                }

                // read it back
                if (NativeMethods.AdiGetModuleHardwareValue(ModuleHardwareValue.LightningReady,
                    ModuleNumber.Number1, 0, ref bState))
                {
                    Console.WriteLine("Relay state IF1: " + (bState ? "True" : "False"));
                }

                // toggle IF 2
                bState2 = !bState2;
                if (!NativeMethods.AdiSetModuleHardwareValue(ModuleHardwareValue.LightningReady,
                    ModuleNumber.Number2, 0, bState2))
                {
                    Console.WriteLine("ERROR: can't set IF2 relay state (error {0})",
                        NativeMethods.AdiGetLastError());
                }

                // read it back
                if (NativeMethods.AdiGetModuleHardwareValue(ModuleHardwareValue.LightningReady,
                    ModuleNumber.Number2, 0, ref bState2))
                {
                    Console.WriteLine("Relay state IF2: " + (bState2 ? "True" : "False"));
                }
            }

            // Reached only after Q is pressed.
            return (0);
        }
    }
}
