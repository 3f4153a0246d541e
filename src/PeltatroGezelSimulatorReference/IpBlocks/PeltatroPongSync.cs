/*
 * IP block with three input terminals. On each Run it reads the can-write pin as an int and then
 * blocks the calling thread for 20 milliseconds, so each Run adds at least that delay. Any
 * exception in that step is shown in a message box with its type, message and stack trace instead
 * of being passed on.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace Peltatro.Gezel.Simulator.Reference.IpBlocks
{
    [IpBlock("weazelpongsync")]
    public class PeltatroPongSync : AbstractIpBlock
    {
        public PeltatroPongSync(string name) : base(name) { }

        private const int SyncCanWritePinNumber = 0;
        private const int SyncDoWritePinNumber = 1;
        private const int SyncPinNumber = 2;

        public override void SetParameter(string parameter) { } // no parameters for weazelpongsync

        /// <summary>
        /// Pin numbers 0 to 2 must match the names given, and any other number throws
        /// NotSupportedException.
        /// </summary>
        public override bool CheckTerminal(int n, string tname, IoDirection dir)
        {
            switch (n)
            {
                case SyncCanWritePinNumber: return dir == IoDirection.Input && tname == "sync_out_can_write";
                case SyncDoWritePinNumber:  return dir == IoDirection.Input && tname == "sync_out_do_write";
                case SyncPinNumber:         return dir == IoDirection.Input && tname == "sync_out";
                default: throw new NotSupportedException("CheckTerminal() unknown 'n' value");
            }
        }

        public override void Run()
        {
            try
            {
                var canWrite = ioValues[SyncCanWritePinNumber].ToInt();
                Thread.Sleep(20);
            }
            catch (Exception e)
            {
                var msg = e.GetType() + " " + e.Message + " trace: \n" + e.StackTrace;
                MessageBox.Show(msg);
            }
        }
    }
}
