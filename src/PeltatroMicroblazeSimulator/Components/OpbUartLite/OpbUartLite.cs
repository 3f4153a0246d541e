using System.Threading;
using System.Windows.Forms;

namespace Peltatro.Microblaze.Simulator.Components.OpbUartLite
{
    /// <summary>
    /// OPB UART Lite whose serial line is an RS-232 console window. Registers, one word each from
    /// LowAddress, data in the low byte: receive FIFO (read), transmit FIFO (write), status (read)
    /// and control (write). Transmitting takes no time, so the transmit FIFO is always empty.
    /// </summary>
    public class OpbUartLite : OpbPeripheral
    {
        private const uint RxFifoOffset = 0x0;
        private const uint TxFifoOffset = 0x4;
        private const uint StatusOffset = 0x8;
        private const uint ControlOffset = 0xC;

        private const uint StatusRxValidData = 0x01;
        private const uint StatusTxEmpty = 0x04;
        private const uint ControlResetRxFifo = 0x02;

        private Rs232ConsoleForm consoleForm;

        /// <summary>
        /// Opens the console window on a thread of its own, which keeps it responsive while the
        /// simulator runs, and waits until it can take characters. Called on a thread that shows
        /// windows already, the window opens on that thread instead: under Mono a second window
        /// thread and the user interface thread can wait on each other's window events for ever.
        /// </summary>
        public override void Initialize(Engine.Simulator simulator)
        {
            consoleForm = new Rs232ConsoleForm();
            bool showsWindows = false;
            // Mono takes this lock when a thread opens or closes a window.
            lock (Application.OpenForms)
                foreach (Form form in Application.OpenForms)
                    showsWindows |= !form.InvokeRequired;
            if (showsWindows)
            {
                consoleForm.Show();
                return;
            }
            ManualResetEvent shown = new ManualResetEvent(false);
            consoleForm.Load += delegate { shown.Set(); };
            Thread thread = new Thread(delegate() { Application.Run(consoleForm); });
            thread.IsBackground = true;
            thread.Start();
            shown.WaitOne();
        }

        /// <summary>
        /// Closes the console window.
        /// </summary>
        public override void CleanUp()
        {
            if (consoleForm.IsHandleCreated)
                consoleForm.BeginInvoke(new MethodInvoker(consoleForm.Close));
        }

        public override uint ReadWord(uint address)
        {
            Rs232ConsoleControl console = consoleForm.ConsoleControl;
            switch (address - LowAddress)
            {
                case RxFifoOffset:
                    return console.HasInput ? console.ReadInput() : 0u;
                case StatusOffset:
                    return StatusTxEmpty | (console.HasInput ? StatusRxValidData : 0);
                default:
                    return 0;
            }
        }

        public override void WriteWord(uint address, uint word)
        {
            Rs232ConsoleControl console = consoleForm.ConsoleControl;
            switch (address - LowAddress)
            {
                case TxFifoOffset:
                    console.Write((char)(word & 0xFF));
                    break;
                case ControlOffset:
                    if ((word & ControlResetRxFifo) != 0)
                        while (console.HasInput) console.ReadInput();
                    break;
            }
        }
    }
}
