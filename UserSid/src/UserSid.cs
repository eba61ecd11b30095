/*
 * Prints the current user serial ID in hex through native calls, then reads a hex value from the
 * console, writes it, and reads it back to see whether it is already active.
 */
namespace VALVINOR.Adi
{
    using System;
    using System.Globalization;

    using VALVINOR.Adi.Interop;

    // An application illustrating how to read and modify User Serial ID
    internal class UserSid
    {
        private static int Main()
        {
            // Filled by the native call through ref; it stays 0 if that read fails.
            int sid = 0;

            if (NativeMethods.AdiGetUserSerialId(ref sid))
            {
                Console.WriteLine(String.Format("User serial ID: {0:X8}h", sid));
            }
            else
            {
                Console.WriteLine(String.Format("ERROR: can't get user serial ID (error {0})", NativeMethods.AdiGetLastError()));
            }

            Console.WriteLine("Enter new user serial ID: ");

            int newSid;

            // Input parses as plain hex without a "0x" prefix, so "1A2B" gives 6699.
            if (!int.TryParse(Console.ReadLine(), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out newSid))
            {
                Console.WriteLine("ERROR: invalid value");
                // Only unparsable input gives exit code 1; a failed set still reaches the return
                // of 0.
                return 1;
            }

            if (!NativeMethods.AdiSetUserSerialId(newSid))
            {
                Console.WriteLine(String.Format("ERROR: can't set user serial ID (error {0})", NativeMethods.AdiGetLastError()));
            }
            else
            {
                // After a successful set, a failed read-back or a different value means the change
                // is pending until reboot, while a matching value prints nothing.
                if (!NativeMethods.AdiGetUserSerialId(ref sid) || (sid != newSid))
                {
                    Console.WriteLine("Reboot system to activate new user serial ID.");
                }
            }

            return 0;
        }
    }
}
