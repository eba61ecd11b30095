/*
 * Toggles the native panel lock time between 0 and 2000 ms, then flips the lock state of a
 * user-chosen panel. Each native call returns a success flag, and on failure the native last error
 * code is printed. Only an invalid panel number or a failed panel selection ends with exit code 1.
 */
namespace VALVINOR.Adi {
	using System;

	internal class PanelLock {

		static int Main() {
			Int32 lockTime = 0;
			if (Interop.NativeMethods.AdiGetPanelLockTime(ref lockTime)) {
				Console.WriteLine(string.Format("Lock time is {0} ms", lockTime));
			} else {
				Console.WriteLine(string.Format("ERROR: can't get panel lock time (error {0})", Interop.NativeMethods.AdiGetLastError()));
			}
			// If reading the lock time failed, lockTime is still 0, so the toggle sets it to 2000
			// ms.
			if (lockTime == 0) {
				lockTime = 2000;
			} else {
				lockTime = 0;
			}
			if (Interop.NativeMethods.AdiSetPanelLockTime(lockTime)) {
				Console.WriteLine(string.Format("Lock time is set to {0} ms", lockTime));
			} else {
				Console.WriteLine(string.Format("ERROR: can't set lock time (error {0})", Interop.NativeMethods.AdiGetLastError()));
			}

			Console.WriteLine(string.Format("Enter panel number(0 to {0}): ", 15));
			byte panelNum;
			// Byte.TryParse rejects negative and non-numeric text, and values 16 to 255 fail the
			// upper bound.
			if (!Byte.TryParse(Console.ReadLine(), out panelNum) || panelNum < 0 || panelNum >= 16) {
				Console.WriteLine("ERROR: invalid value");
				return 1;
			}
			if (!Interop.NativeMethods.AdiSelectPanel(panelNum)) {
				Console.WriteLine(String.Format("ERROR: can't select panel {0} (error {1})", panelNum, Interop.NativeMethods.AdiGetLastError()));
				return 1;
			}

			bool lockState = false;
			if (Interop.NativeMethods.AdiIsPanelLocked(ref lockState)) {
				Console.WriteLine("Panel is " + (lockState ? "locked" : "unlocked"));
			} else {
				Console.WriteLine(String.Format("ERROR: can't get lock state (error {0})", Interop.NativeMethods.AdiGetLastError()));
			}

			// If reading the lock state failed, lockState is still false, so this requests a lock.
			lockState = !lockState;
			if (Interop.NativeMethods.AdiLockPanel(lockState, Interop.PanelLockMode.AllCategories)) {
				Console.WriteLine("Panel " + (lockState ? "locked" : "unlocked"));
			} else {
				Console.WriteLine(String.Format("ERROR: can't {0} panel (error {1})", lockState ? "lock" : "unlock", Interop.NativeMethods.AdiGetLastError()));
			}

			return 0;
		}
	}
}
