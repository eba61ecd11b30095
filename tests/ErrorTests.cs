/*
 * Runs each program against a prepared device file and typed input, and checks that it fails where
 * it should. A failing run exits with code 1, and the tests check the last line it prints or its
 * whole output. Some rows also check that the device file is unchanged or that whole sections of
 * output are skipped.
 */
using Xunit;

namespace VALVINOR.Adi.Tests
{
    /// <summary>
    /// The error paths that the programs check.
    /// </summary>
    public class ErrorTests
    {
        /// <summary>
        /// The device file is empty, so only the typed value can cause the refusal; each one is out
        /// of range or in a form the program rejects.
        /// </summary>
        [Theory]
        [InlineData("Keys", "16\n")]
        [InlineData("UpsUset", "9\n")]
        [InlineData("UpsOff", "1201\n")]
        [InlineData("UserSid", "0x12\n")]
        [InlineData("PanelLock", "one\n")]
        public void AnInvalidTypedValueIsRefused(string program, string input)
        {
            var run = Device.Run(program, "", input);

            Assert.Equal(1, run.Exit);
            Assert.EndsWith("ERROR: invalid value\n", run.Output);
        }

        [Theory]
        [InlineData("UpsUset", "UPS does not exist\n")]
        [InlineData("UpsOff", "UPS does not exist.\n")]
        public void NoUpsEndsTheRun(string program, string message)
        {
            // The device file must come back unchanged, so neither program writes anything once it
            // finds there is no UPS. The two messages differ only by the period, which is why the
            // output is compared whole.
            var run = Device.Run(program, "ups 0\n", "60\n");

            Assert.Equal(1, run.Exit);
            Assert.Equal(message, run.Output);
            Assert.Equal(new[] { "ups 0" }, run.Device);
        }

        [Theory]
        [InlineData("Keys")]
        [InlineData("PanelLock")]
        public void APanelThatIsNotThereIsNotSelected(string program)
        {
            var run = Device.Run(program, "panels 1\n", "1\n");

            Assert.Equal(1, run.Exit);
            Assert.EndsWith("ERROR: can't select panel 1 (error 2)\n", run.Output);
        }

        [Fact]
        public void ReadyRelayStateEndsWhenNoModuleAnswers()
        {
            // The whole output is compared, so the two failed reads, with error 4, must be all the
            // program prints.
            var run = Device.Run("ReadyRelayState", "if1 0\nif2 0\n", "\nq");

            Assert.Equal(1, run.Exit);
            Assert.Equal("ERROR: can't get IF1 relay state (error 4)\nERROR: can't get IF2 relay state (error 4)\n", run.Output);
        }

        [Theory]
        [InlineData("keys_valid 0\n", "0\nq", "Key configuration state: invalid\nKey count: 32\n", "Key layer")]
        [InlineData("key_count 0\n", "0\n", "Key count: 0\n", "Keys are disabled")]
        public void KeysSkipsWhatTheKeysDoNotHave(string device, string input, string shown, string skipped)
        {
            // Keys reads single keys, so it runs under a terminal; each row checks a shown line
            // and that the dependent section is skipped.
            var run = Device.Run("Keys", device, input, true);

            Assert.Equal(0, run.Exit);
            Assert.Contains(shown, run.Output);
            Assert.DoesNotContain(skipped, run.Output);
        }
    }
}
