using System;
using System.Diagnostics;
using System.IO;

namespace VALVINOR.Adi.Tests
{
    /// <summary>
    /// Runs a built program as a user does, against the device stand-in with a device file of its
    /// own, typing the given input.
    /// </summary>
    internal static class Device
    {
        /// <param name="terminal">Runs it under script, for the programs that read single keys.</param>
        /// <returns>The exit code, what the program printed and the device file's lines after it.</returns>
        public static (int Exit, string Output, string[] Device) Run(string program, string device, string input, bool terminal = false)
        {
            string folder = Directory.CreateTempSubdirectory("adi").FullName;
            string file = Path.Combine(folder, "device.txt");
            File.WriteAllText(file, device);
            string dll = Path.Combine(AppContext.BaseDirectory, program + ".dll");
            ProcessStartInfo start = terminal
                ? new ProcessStartInfo("script", new[] { "-qec", String.Format("dotnet \"{0}\"", dll), "/dev/null" })
                : new ProcessStartInfo("dotnet", new[] { dll });
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.Environment["ADI_DEVICE"] = file;
            try
            {
                using (Process process = Process.Start(start))
                {
                    var output = process.StandardOutput.ReadToEndAsync();
                    process.StandardInput.Write(input);
                    process.StandardInput.Close();
                    if (!process.WaitForExit(30000))
                    {
                        process.Kill(true);
                        throw new TimeoutException(program + " did not end");
                    }
                    return (process.ExitCode, output.Result.Replace("\r", ""), File.ReadAllLines(file));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
