/*
 * Runs each program on good input and checks three things: the exit code, what it prints and the
 * device file it leaves behind. The device file sets the starting values, and the typed input
 * drives the program. Programs that read single keys run under a terminal, and the input then ends
 * with q.
 */
using Xunit;

namespace VALVINOR.Adi.Tests
{
    /// <summary>
    /// Each program on good input: what it prints and what it leaves in the device.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void BatteryStateReadsTheStateOnEachKey()
        {
            var run = Device.Run("BatteryState", "battery 1\n", "\n\nq", true);

            Assert.Equal(0, run.Exit);
            // Splitting on the line gives one more piece than it has occurrences, so this requires
            // exactly 2 readings; battery 1 is Low in CmosBatteryState.
            Assert.Equal(2, run.Output.Split("CMOS battery state: low\n").Length - 1);
        }

        [Fact]
        public void KeysShowsTheKeysAndLeavesThemEnabledOnLayer0()
        {
            var run = Device.Run("Keys", "panels 2\nkey_layer 3\nkey_layer_mode 2\nkey_switches 5\npressed 32\npressed 9\n", "1\n\nq", true);

            Assert.Equal(0, run.Exit);
            Assert.Contains("Key configuration state: valid\nKey layer: 3\nKey layer 0 set\nKey layer mode: Toggle\nKey count: 32\n"
                + "Keys are disabled\nKey switches: 05h\n", run.Output);
            // Each pressed key sets bit n % 8 of byte n / 8. Key 9 gives byte 1 the value 02, and
            // key 32 gives byte 4 the value 01. The first key reported is 9, the lower of the two.
            Assert.Contains("Key matrix:\n00 02 00 00 01 00 00 00 00 00 00 00 00 00 00 00 \nFirst key: 9\nKeys are enabled\n", run.Output);
            // The device started on layer 3 with keys disabled, and it must end on layer 0 with
            // keys enabled.
            Assert.Contains("key_layer 0", run.Device);
            Assert.Contains("keys_enabled 1", run.Device);
        }

        [Fact]
        public void UpsUsetShowsAndStoresTheShutdownTime()
        {
            var run = Device.Run("UpsUset", "ups_low_battery_shutdown 90\n", "600\n");

            Assert.Equal(0, run.Exit);
            // The stored 90 is shown before the typed 600 is written.
            Assert.Contains("Low battery shutdown time: 90 sec\n", run.Output);
            Assert.Contains("ups_low_battery_shutdown 600", run.Device);
        }

        [Fact]
        public void UpsOffShutsTheUpsDownAfterTheDelay()
        {
            var run = Device.Run("UpsOff", "", "30\n");

            Assert.Equal(0, run.Exit);
            Assert.Contains("WARNING: UPS will be turned off in 30 seconds!\n", run.Output);
            Assert.Contains("ups_shutdown 30", run.Device);
        }

        [Fact]
        public void UserSidShowsAndStoresTheId()
        {
            var run = Device.Run("UserSid", "user_serial_id 0x1234abcd\n", "DEADBEEF\n");

            Assert.Equal(0, run.Exit);
            Assert.Contains("User serial ID: 1234ABCDh\n", run.Output);
            Assert.DoesNotContain("Reboot", run.Output);
            // 0xDEADBEEF is above int.MaxValue, so as an int it becomes -559038737, and that is
            // the value the device file must hold.
            Assert.Contains("user_serial_id " + unchecked((int)0xDEADBEEF), run.Device);
        }

        [Fact]
        public void PanelLockTogglesTheLockTimeAndThePanelsLock()
        {
            var run = Device.Run("PanelLock", "panels 2\npanel_lock_time 2000\npanel_locked 1\n", "1\n");

            Assert.Equal(0, run.Exit);
            // Each state is read and then inverted: a lock time of 2000 becomes 0, and a locked
            // panel becomes unlocked.
            Assert.Contains("Lock time is 2000 ms\nLock time is set to 0 ms\n", run.Output);
            Assert.Contains("Panel is locked\nPanel unlocked\n", run.Output);
            Assert.Contains("panel_lock_time 0", run.Device);
            Assert.Contains("panel_locked 0", run.Device);
        }

        [Fact]
        public void ReadyRelayStateTogglesBothRelaysOnEachKey()
        {
            var run = Device.Run("ReadyRelayState", "relay2 1\n", "\nq", true);

            Assert.Equal(0, run.Exit);
            // Starting from IF1 off and IF2 on, one key flips both relays, so the device file ends
            // with relay1 at 1 and relay2 at 0.
            Assert.Contains("Relay state IF1: False\nRelay state IF2: True\n", run.Output);
            Assert.Contains("Relay state IF1: True\nRelay state IF2: False\n", run.Output);
            Assert.Contains("relay1 1", run.Device);
            Assert.Contains("relay2 0", run.Device);
        }
    }
}
