/*
 * Records how a simulation run ended: the elapsed time, the cycle reached and, on failure, the
 * exception. The constructor used fixes ResultType. Message is rebuilt on every read by
 * getMessage, which chooses a text by exception type and, for a combinatorial loop, lists the
 * user-defined signals involved. Exceptions of a type it does not recognise are also written to an
 * XML log file through TryLogException, so each read of Message for such a result writes a new
 * file.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Peltatro.Gezel.Simulator.Reference.IpBlocks;
using Peltatro.Gezel.Parser;

namespace Peltatro.Gezel.Simulator.Reference
{
    public class SimulationResult
    {
        /// <summary>
        /// Null for a successful run; getMessage uses this null to pick the elapsed-time text.
        /// </summary>
        private readonly Exception exception;
        private readonly SimulationResultType resultType;
        private readonly TimeSpan elapsed;
        private readonly long cycle;

        public Exception Exception
        {
            get { return exception; }
        }

        public SimulationResultType ResultType
        {
            get { return resultType; }
        }

        /// <summary>
        /// Not stored: each access runs getMessage again.
        /// </summary>
        public String Message
        {
            get { return getMessage(); }
        }

        public TimeSpan Elapsed
        {
            get { return elapsed; }
        }

        public long Cycle
        {
            get { return cycle; }
        }

        /// <summary>
        /// Leaves exception null, so Message reports only the elapsed time.
        /// </summary>
        public SimulationResult(TimeSpan elapsed, long cycle)
        {
            this.elapsed = elapsed;
            this.cycle = cycle;
            resultType = SimulationResultType.Success;
        }

        /// <summary>
        /// ResultType is Failure whatever is passed, but a null exception still makes Message take
        /// the elapsed-time branch.
        /// </summary>
        public SimulationResult(TimeSpan elapsed, long cycle, Exception exception)
        {
            this.elapsed = elapsed;
            this.exception = exception;
            this.cycle = cycle;
            resultType = SimulationResultType.Failure;
        }

        private String getMessage()
        {
            // Branches are tested top to bottom and the first matching type wins.
            if (exception == null)
            {
                // TotalMilliseconds is a double, so fractional values such as 12.5 can appear.
                return String.Format("Time elapsed: {0} ms", elapsed.TotalMilliseconds);
            }
            else if (exception is CombinatorialLoopException)
            {
                // The null check below is redundant for cle, since the type test above already
                // passed.
                var cle = exception as CombinatorialLoopException;
                var message = new StringBuilder();
                message.AppendLine(cle.Message);

                // Without a signal list, a fixed sentence follows the loop message.
                if (cle == null || cle.Signals == null)
                {
                    message.Append("Unable to evaluate combinatorial loop trace");
                }
                else
                {
                    // Signals are listed in the order the exception holds them.
                    foreach(var signal in cle.Signals)
                    {
                        // Only the user's signals are listed; expression nodes have no name.
                        if (signal is Signal && (signal as Signal).IsUserDefined)
                            message.AppendFormat("  through '{0}' ({1})\n", signal.Name, signal.GetType().Name);
                    }
                }

                return String.Format("Simulation aborted in cycle {0} with the following error:\n\n{1}\n", cycle, message.ToString());
            }
            else if (exception is ParseException)
            {
                return String.Format("Simulation aborted in cycle {0} with a parse error:\n\n{1}\n", cycle, exception.Message);
            }
            else if (exception is IpBlockFileNotFoundException)
            {
                // The three ipblock exception kinds share this text.
                return String.Format("Simulation aborted in cycle {0} with the following ipblock error:\n\n{1}\n", cycle, exception.Message);
            }
            else if (exception is IpBlockIndexOutOfRangeException)
            {
                return String.Format("Simulation aborted in cycle {0} with the following ipblock error:\n\n{1}\n", cycle, exception.Message);
            }
            else if (exception is UnknownIpBlockException)
            {
                return String.Format("Simulation aborted in cycle {0} with the following ipblock error:\n\n{1}\n", cycle, exception.Message);
            }
            else if (exception is SignalDefinerException)
            {
                return String.Format("Simulation aborted in cycle {0} with the following signal error:\n\n{1}\n", cycle, exception.Message);
            }
            else if (exception is ExpressionEvaluationException)
            {
                return String.Format("Simulation aborted in cycle {0} with the following expression error:\n\n{1}\n", cycle, exception.Message);
            }
            else
            {
                // Only unclassified exceptions are written to a log file; the known kinds above
                // are reported without logging.
                TryLogException(exception);
                // cycle is the value given at construction, not recomputed.
                return String.Format("Simulation aborted in cycle {0} with an unexpected error:\n\n{1}\n", cycle, exception.Message);
            }
        }

        /// <summary>
        /// Failures while choosing a name, building the document or writing the file are caught and
        /// reported on standard error, so callers continue.
        /// </summary>
        public static void TryLogException(Exception e)
        {
            string filename = null;

            try
            {
                var r = new Random();
                int number;

                // Picks a random six-digit name in the working directory until it does not exist,
                // e.g. 42 becomes "exception_000042.log".
                do
                {
                    // The upper bound of Next is exclusive, so numbers run from 0 to 999998;
                    // PadLeft keeps them six digits wide.
                    number = r.Next(0, 999999);
                    filename = String.Format("exception_{0}.log", number.ToString().PadLeft(6, '0'));
                } while (File.Exists(filename));

                var xmldoc = new XmlDocument();
                // The created declaration is never appended, so it does not appear in the saved
                // document.
                xmldoc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);

                // The saved document has an Exception root with Type, Message and StackTrace
                // children.
                var root = xmldoc.CreateElement("Exception");
                xmldoc.AppendChild(root);

                var type = xmldoc.CreateElement("Type");
                type.InnerText = e.GetType().Name;
                root.AppendChild(type);

                var message = xmldoc.CreateElement("Message");
                message.InnerText = e.Message;
                root.AppendChild(message);

                var stack = xmldoc.CreateElement("StackTrace");
                stack.InnerText = e.StackTrace;
                root.AppendChild(stack);

                // The file is created relative to the current working directory.
                using (var file = new StreamWriter(filename))
                {
                    xmldoc.Save(file);
                }

                // The chosen file name goes to standard error so the user can find the log.
                Console.Error.WriteLine("Exception logged to file '{0}'", filename);
            }
            catch
            {
                Console.Error.WriteLine("Failed to log exception to file");
            }
        }
    }
}
