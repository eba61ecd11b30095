/*
 * Interactive console check of one panel's keys through NativeMethods: it reads a panel number
 * from the user, selects that panel, then reports the key configuration state, key layer, layer
 * mode, key count and switches. After that it disables the keys and lets the user poll the key
 * matrix and find the first pressed key until Q is typed, then re-enables the keys. Each native
 * call returns a bool, and on false the code prints the error code from AdiGetLastError. Most
 * failures are only reported, and the run carries on to the next step.
 */
using System;
using VALVINOR.Adi.Interop;

namespace Keys
{
    internal class Keys
    {
        /// <summary>
        /// Returns 1 only when the panel number is rejected or the panel cannot be selected; every
        /// later failure is printed and the run still ends with 0.
        /// </summary>
        private static int Main()
        {
            Console.Write(
                String.Format(
                    "Enter panel number (0 to {0}): ",
                    15));
            byte panelNumber;
            // TryParse rejects non-numeric text and values above 255, so these take the same error
            // path as 16 to 255; for example "20" parses but fails the upper bound.
            if (!Byte.TryParse(Console.ReadLine(), out panelNumber)
                || panelNumber < 0
                || panelNumber >= 16)
            {
                Console.WriteLine("ERROR: invalid value");
                return 1;
            }

            // None of the later calls take a panel number, so they all act on the panel chosen
            // here; returning on failure stops them from running without a selection.
            if (!NativeMethods.AdiSelectPanel(panelNumber))
            {
                Console.WriteLine(
                    String.Format(
                        "ERROR: can't select panel {0} (error {1})",
                        panelNumber,
                        NativeMethods.AdiGetLastError()));
                return 1;
            }

            bool keysValid;
            // Layer and layer mode are only read when the configuration reports valid; a failed
            // read of the state skips them as well.
            if (!NativeMethods.AdiGetKeyCfgValue(KeyCfgValue.Valid, out keysValid))
            {
                Console.WriteLine(
                    String.Format(
                        "ERROR: can't get key configuration state (error {0})",
                        NativeMethods.AdiGetLastError()));
            }
            else
            {
                Console.WriteLine(
                    "Key configuration state: " + (keysValid ? "valid" : "invalid"));
                if (keysValid)
                {
                    byte keyLayer;
                    if (!NativeMethods.AdiGetKeyLayer(out keyLayer))
                    {
                        Console.WriteLine(
                            String.Format(
                                "ERROR: can't get key layer (error {0})",
                                NativeMethods.AdiGetLastError()));
                    }
                    else
                    {
                        Console.WriteLine(
                            String.Format(
                                "Key layer: {0}",
                                keyLayer));
                    }

                    // Layer 0 is forced right after the current layer is printed, so the printed
                    // value is the one before this change, and the mode read below comes after it.
                    if (!NativeMethods.AdiSetKeyLayer(0))
                    {
                        Console.WriteLine(
                            String.Format(
                                "ERROR: can't set key layer 0 (error {0})",
                                NativeMethods.AdiGetLastError()));
                    }
                    else
                    {
                        Console.WriteLine("Key layer 0 set");
                    }

                    KeyLayerMode keyLayerMode;
                    if (!NativeMethods.AdiGetKeyLayerMode(out keyLayerMode))
                    {
                        Console.WriteLine(
                            String.Format(
                                "ERROR: can't get key layer mode (error {0})",
                                NativeMethods.AdiGetLastError()));
                    }
                    else
                    {
                        Console.WriteLine(
                            "Key layer mode: " + keyLayerMode.ToString());
                    }
                }
            }

            byte keyCount;
            if (!NativeMethods.AdiGetKeyCount(out keyCount))
            {
                Console.WriteLine(
                    String.Format(
                        "ERROR: can't get key count (error {0})",
                        NativeMethods.AdiGetLastError()));
            }
            else
            {
                Console.WriteLine(
                    String.Format(
                        "Key count: {0}",
                        keyCount));
            }
            // With zero keys the run ends with 0 before the keys are disabled, so nothing needs
            // re-enabling.
            if (keyCount == 0)
            {
                // Nothing else to do.
                return 0;
            }

            // Keys stay disabled through the polling loop and are turned back on at the end; a
            // failure here is only reported.
            if (!NativeMethods.AdiEnableKeys(false))
            {
                Console.WriteLine(
                    String.Format(
                        "ERROR: can't disable keys (error {0})",
                        NativeMethods.AdiGetLastError()));
            }
            else
            {
                Console.WriteLine("Keys are disabled");
            }

            byte keySwitches;
            if (!NativeMethods.AdiGetKeySwitches(out keySwitches))
            {
                Console.WriteLine(
                    String.Format(
                        "ERROR: can't get key switches (error {0})",
                        NativeMethods.AdiGetLastError()));
            }
            else
            {
                // X2 prints the byte as two hex digits, so 5 shows as 05h.
                Console.WriteLine(
                    String.Format(
                        "Key switches: {0:X2}h",
                        keySwitches));
            }

            Console.WriteLine("Press return to read the key matrix - quit with 'q'...");

            bool pressed;
            // ReadKey(true) waits for a key without echoing it; any key other than Q runs one pass
            // of matrix and key reads, and Q leaves the loop.
            while (Console.ReadKey(true).Key != ConsoleKey.Q)
            {
                // A fresh 16-byte buffer is used on each pass, filled by AdiGetKeyMatrix and
                // printed as hex bytes on one line.
                byte[] keyMatrix = new byte[16];
                if (!NativeMethods.AdiGetKeyMatrix(keyMatrix))
                {
                    Console.WriteLine(
                        String.Format(
                            "ERROR: can't get key matrix (error {0})",
                            NativeMethods.AdiGetLastError()));
                }
                else
                {
                    Console.WriteLine("Key matrix:");
                    for (int i = 0; i < keyMatrix.Length; i++)
                    {
                        Console.Write(String.Format("{0:X2} ", keyMatrix[i]));
                    }
                    Console.WriteLine();
                }

                // Scans key numbers 0 to 127 and reports only the lowest pressed one; if keys 3
                // and 40 are down, only "First key: 3" is printed. A read error also ends the scan
                // for this pass.
                for (byte keyNumber = 0; keyNumber < 128; keyNumber++)
                {
                    if (!NativeMethods.AdiGetKey(keyNumber, out pressed))
                    {
                        Console.WriteLine(
                            String.Format(
                                "ERROR: can't get key state (error {0})",
                                NativeMethods.AdiGetLastError()));
                        break;
                    }
                    if (pressed)
                    {
                        Console.WriteLine(
                            String.Format(
                                "First key: {0}",
                                keyNumber));
                        break;
                    }
                }
            }

            // Runs after Q whether or not disabling succeeded earlier.
            if (!NativeMethods.AdiEnableKeys(true))
            {
                Console.WriteLine(
                    String.Format(
                        "ERROR: can't enable keys (error {0})",
                        NativeMethods.AdiGetLastError()));
            }
            else
            {
                Console.WriteLine("Keys are enabled");
            }

            // A failure to re-enable the keys is only printed, and the exit code stays 0.
            return 0;
        }
    }
}
