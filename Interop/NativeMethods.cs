/*
 * Declares the entry points into the native library "adi". Every call except AdiGetLastError
 * returns a bool that reports success, and the caller then reads the reason for a failure from
 * AdiGetLastError. AdiGetHardwareValue has three overloads, so a caller picks the one whose ref
 * type fits the HardwareValue it asks for. Arguments that differ only by out or ref differ in
 * whether the marshaller copies the caller's value in before the call.
 */
using System.Runtime.InteropServices;

namespace VALVINOR.Adi.Interop
{
    /// <summary>
    /// Calls into the device's native ADI library. Every call but AdiGetLastError returns false on
    /// failure; AdiGetLastError then tells why. Default marshalling throughout: bool is a 4-byte
    /// BOOL and enums are ints.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// The runtime's usual native probing resolves this bare name, adding the platform's prefix
        /// and suffix (libadi.so on Linux, adi.dll on Windows).
        /// </summary>
        private const string Library = "adi";

        /// <summary>
        /// No SetLastError is set, so the error code comes only from the library itself, read right
        /// after the failed call it explains.
        /// </summary>
        [DllImport(Library)]
        public static extern int AdiGetLastError();

        [DllImport(Library)]
        public static extern bool AdiGetHardwareValue(HardwareValue value, ref CmosBatteryState state);

        /// <summary>
        /// With the default marshalling, bool crosses as a 4-byte BOOL, so the native side writes a
        /// 4-byte slot here.
        /// </summary>
        [DllImport(Library)]
        public static extern bool AdiGetHardwareValue(HardwareValue value, ref bool state);

        /// <summary>
        /// The tests show the low battery shutdown time going through this pair in seconds, with 90
        /// read and 600 written.
        /// </summary>
        [DllImport(Library)]
        public static extern bool AdiGetHardwareValue(HardwareValue value, ref short data);

        [DllImport(Library)]
        public static extern bool AdiSetHardwareValue(HardwareValue value, short data);

        [DllImport(Library)]
        public static extern bool AdiShutdownUps(int delay);

        [DllImport(Library)]
        public static extern bool AdiGetUserSerialId(ref int sid);

        [DllImport(Library)]
        public static extern bool AdiSetUserSerialId(int sid);

        [DllImport(Library)]
        public static extern bool AdiGetPanelLockTime(ref int lockTime);

        [DllImport(Library)]
        public static extern bool AdiSetPanelLockTime(int lockTime);

        /// <summary>
        /// In the tests, selecting panel 1 on a device with one panel fails, and the programs then
        /// report error 2.
        /// </summary>
        [DllImport(Library)]
        public static extern bool AdiSelectPanel(byte panelNumber);

        [DllImport(Library)]
        public static extern bool AdiIsPanelLocked(ref bool locked);

        [DllImport(Library)]
        public static extern bool AdiLockPanel(bool locked, PanelLockMode mode);

        [DllImport(Library)]
        public static extern bool AdiGetKeyCfgValue(KeyCfgValue value, out bool state);

        [DllImport(Library)]
        public static extern bool AdiGetKeyLayer(out byte layer);

        [DllImport(Library)]
        public static extern bool AdiSetKeyLayer(byte layer);

        [DllImport(Library)]
        public static extern bool AdiGetKeyLayerMode(out KeyLayerMode mode);

        [DllImport(Library)]
        public static extern bool AdiGetKeyCount(out byte count);

        [DllImport(Library)]
        public static extern bool AdiEnableKeys(bool enable);

        [DllImport(Library)]
        public static extern bool AdiGetKeySwitches(out byte switches);

        /// <summary>
        /// Fills 16 bytes, one bit for each key: key n is bit n % 8 of byte n / 8.
        /// </summary>
        [DllImport(Library)]
        public static extern bool AdiGetKeyMatrix([Out] byte[] keyMatrix);

        [DllImport(Library)]
        public static extern bool AdiGetKey(byte keyNumber, out bool pressed);

        /// <summary>
        /// The module and the index together address one value on IF1 or IF2, and the tests flip a
        /// relay on each interface through this pair.
        /// </summary>
        [DllImport(Library)]
        public static extern bool AdiGetModuleHardwareValue(ModuleHardwareValue value, ModuleNumber module, int index, ref bool state);

        [DllImport(Library)]
        public static extern bool AdiSetModuleHardwareValue(ModuleHardwareValue value, ModuleNumber module, int index, bool state);
    }
}
