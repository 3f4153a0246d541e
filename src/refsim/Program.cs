/*
 * Reads a model from a named file or from standard input, parses and verifies it, and then
 * simulates it for a given number of cycles. Main first calls parseArguments, which sets the
 * simulation's debug mode and fills the cycle count and file name. Parse errors go to standard
 * output and verification errors to standard error, and either ends the process with exit code 1.
 * Warnings are printed but do not stop the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Simulator.Reference {
    class Program {
        public static void Main(string[] args) {
            Simulation sim = new Simulation();

            long cycles = 1L;
            string fileName = null;
            bool useStdIn;

            // Every rejected argument ends in usage(), which exits the process. So when this
            // returns, cycles holds a parsed value of at least 1 and the default of 1 is never
            // used.
            parseArguments(sim, args, ref cycles, ref fileName, out useStdIn);

            // Read the model
            string model = null;
            if (useStdIn) {
                model = Console.In.ReadToEnd();
                // Input from standard input has no file name, so the parser is given "stdin" as
                // its source name instead.
                fileName = "stdin";
            } else {
              // Read file
              using (StreamReader infile = new StreamReader(fileName)) {
                  model = infile.ReadToEnd();
              }
            }

            // Parse the model
            List<ParseError> parseErrors = new List<ParseError>();
            // The error list is filled by the parser rather than thrown, so the count check below
            // decides whether to continue.
            Model.Model m = Parser.ParseModel.Parse(ref parseErrors, model, fileName);

            // Abort if parse error.
            if (parseErrors.Count > 0) {
                Console.WriteLine("Simulation was aborted because of these parse error(s):");
                foreach (var error in parseErrors) {
                    Console.WriteLine();
                    Console.WriteLine(error.ToString());
                }
                Environment.Exit(1);
            }
            
            // Verify the model
            List<VerificationError> verErrors = null;
            List<VerificationWarning> verWarnings = null;
            // Both lists start as null and their Count is read right after this call.
            m.Verify(ref verErrors, ref verWarnings);

            // Abort if verification error.
            if (verErrors.Count > 0) {
                Console.Error.WriteLine("Simulation was aborted because of the these verification error(s):");
                foreach (var error in verErrors) {
                    Console.Error.WriteLine();
                    Console.Error.WriteLine(error.ToString());
                }
                Environment.Exit(1);
            }

            // Print warnings
            if (verWarnings.Count > 0) {
                Console.Error.WriteLine("The following warning(s) was detected during verification:");
                foreach (var e in verWarnings) {
                    Console.Error.WriteLine();
                    Console.Error.WriteLine(e.ToString());
                }
            }
            
            // Delete the model string. We don't need it any more.
            model = null;

            // Run the simulation
            SimulationResult result = sim.SetupAndRun(m, cycles);

            // The result message is written to standard error, the same stream as warnings and
            // verification errors.
            Console.Error.WriteLine(result.Message);
        }

        /// <summary>
        /// The argument count picks the layout. For example, ["5"] reads standard input for 5
        /// cycles, ["m.fdl", "5"] reads m.fdl, and ["-d", "m.fdl", "5"] also turns on debug mode.
        /// </summary>
        private static void parseArguments(Simulation simulation, string[] args, ref long cycles, ref string filenameStr, out bool useStandardIn) {
            string cyclesStr = null;
            string debugFlag = null;
            useStandardIn = false;

            // Case 1: 1 to 3 arguments needed
            if (args.Length >= 1 && args.Length <= 3) {
                // Nothing to do
            } else {
                Console.Error.WriteLine("Wrong number of arguments");
                usage();
            }

            // Case 2: We get the model from stdin
            if (args.Length == 1) {
                useStandardIn = true;
                cyclesStr = args[0];
            }

            // Case 3: We get file and cycles from the commandline but nothing else
            if (args.Length == 2) {
                debugFlag = null;
                filenameStr = args[0];
                cyclesStr = args[1];
            }

            // Case 4: Everything on the commandline
            if (args.Length == 3) {
                debugFlag = args[0];
                filenameStr = args[1];
                cyclesStr = args[2];
            }

            // Case 5: Set debug mode?
            if (debugFlag != null && debugFlag == "-d") {
                simulation.DebugMode = true;
            } else {
                simulation.DebugMode = false;
            }

            // Check if the input file exists
            if (!useStandardIn && !File.Exists(filenameStr)) {
                Console.Error.WriteLine("Cannot find file '{0}'", filenameStr);
                usage();
            }

            // Parse the number of cycles
            try {
                // Int64.Parse throws on text that is not a number and on values outside the long
                // range. The bare catch handles both cases.
                cycles = Int64.Parse(cyclesStr);
                if (cycles < 1) {
                    Console.Error.WriteLine("Number of cycles must be positive: {0}", cycles);
                    usage();
                }
            } catch {
                // If only a file is given, as in ["m.fdl"], that name lands in cyclesStr and fails
                // to parse. Because the file exists, the message says the cycle count is missing.
                if (File.Exists(cyclesStr)) {
                    // Assume the cyclesStr is a filename and that
                    // the number of cycles are missing.
                    Console.Error.WriteLine("Missing number of cycles argument");
                } else {
                    Console.Error.WriteLine("Invalid number of cycles: '{0}'", cyclesStr);
                }
                usage();
            }
        }

        /// <summary>
        /// Prints help to standard error and exits with code 1. parseArguments relies on this never
        /// returning, since after a bad argument count cyclesStr would still be null.
        /// </summary>
        private static void usage() {
            Console.Error.WriteLine("\nUsage:\n\n{0}  [-d] [files] <cycles>\n", "refsim");
            Console.Error.WriteLine("\nWhere:\n");
            Console.Error.WriteLine("-d\tenables extra debug mode output");
            Console.Error.WriteLine("file\tmodel files to run");
            Console.Error.WriteLine("cycles\tnumber of cycles to simulate");
            Console.Error.WriteLine("\nIf no files are specified the model is read from standard input");
            Environment.Exit(1);
        }
    }
}
