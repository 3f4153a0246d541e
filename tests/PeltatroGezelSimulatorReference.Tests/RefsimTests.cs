using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Peltatro.Gezel.Simulator.Reference.Tests
{
    public class RefsimTests
    {
        /// <summary>
        /// Runs refsim.exe with the arguments and standard input; returns the exit code.
        /// </summary>
        private static int Refsim(string arguments, string input, out string stdout, out string stderr)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "refsim.exe");
            var mono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = SimulationTests.Root()
            };
            using (var process = Process.Start(info))
            {
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                stdout = process.StandardOutput.ReadToEnd();
                stderr = error.Result;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void ModelFromStandardInputWithDebugDump()
        {
            string stdout, stderr;
            Assert.Equal(0, Refsim("2", File.ReadAllText(Path.Combine(SimulationTests.Root(), "examples", "counter.fdl")), out stdout, out stderr));
            Assert.Equal(new[] { "cycle 0: c = 0/1 q = 0", "cycle 1: c = 1/2 q = 1" }, SimulationTests.Lines(stdout));
            Assert.StartsWith("Time elapsed: ", stderr);

            Refsim("-d examples/counter.fdl 1", "", out stdout, out stderr);
            Assert.Equal(new[] { "cycle 0: c = 0/1 q = 0", "[debug] cycle 0 counter: sfg counter.run; counter.c = 0/1" },
                SimulationTests.Lines(stdout));
        }

        [Theory]
        [InlineData("", "", "Wrong number of arguments")]
        [InlineData("none.fdl 5", "", "Cannot find file 'none.fdl'")]
        [InlineData("examples/counter.fdl", "", "Missing number of cycles argument")]
        [InlineData("examples/counter.fdl 0", "", "Number of cycles must be positive: 0")]
        [InlineData("examples/counter.fdl x", "", "Invalid number of cycles: 'x'")]
        [InlineData("3", "dp d { sfg run { } ", "Simulation was aborted because of these parse error(s):")]
        [InlineData("3", "dp d { sfg run { $display(nosuch); } } hardwired h(d) { run; } system S { d; }",
            "Simulation was aborted because of the these verification error(s):")]
        public void ErrorsExitWithTheirMessage(string arguments, string input, string message)
        {
            string stdout, stderr;
            Assert.Equal(1, Refsim(arguments, input, out stdout, out stderr));
            Assert.Contains(message, stdout + stderr);
        }
    }
}
