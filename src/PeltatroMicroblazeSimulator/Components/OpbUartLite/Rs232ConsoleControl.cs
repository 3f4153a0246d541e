using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Peltatro.Microblaze.Simulator.Components.OpbUartLite
{
    /// <summary>
    /// Serial terminal: shows the characters the UART transmits and keeps the keys typed into it
    /// for the UART to receive. There is no local echo; a program echoes what it reads.
    /// </summary>
    public class Rs232ConsoleControl : UserControl
    {
        private TextBox textBox;
        private Queue<char> input = new Queue<char>();
        private StringBuilder output = new StringBuilder();

        public Rs232ConsoleControl()
        {
            textBox = new TextBox();
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.ScrollBars = ScrollBars.Vertical;
            textBox.BackColor = Color.Black;
            textBox.ForeColor = Color.LightGray;
            textBox.Font = new Font(FontFamily.GenericMonospace, 9F);
            textBox.Dock = DockStyle.Fill;
            textBox.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
            Controls.Add(textBox);
        }

        /// <summary>
        /// Shows a transmitted character. May be called from any thread: the text box is changed on
        /// the thread that owns the window. A carriage return alone is dropped, so "\r\n" and "\n"
        /// both start a new line.
        /// </summary>
        public void Write(char c)
        {
            if (c == '\r' || !IsHandleCreated) return;
            // Under Mono the posted calls may run out of order: each shows all the text written so far.
            lock (output) output.Append(c == '\n' ? "\r\n" : c.ToString());
            BeginInvoke(new MethodInvoker(delegate
            {
                lock (output)
                {
                    textBox.AppendText(output.ToString());
                    output.Length = 0;
                }
            }));
        }

        /// <summary>
        /// True while typed characters wait to be received.
        /// </summary>
        public bool HasInput
        {
            get { lock (input) return input.Count > 0; }
        }

        /// <summary>
        /// The oldest typed character that was not yet received.
        /// </summary>
        public char ReadInput()
        {
            lock (input) return input.Dequeue();
        }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            lock (input) input.Enqueue(e.KeyChar);
            e.Handled = true;
        }
    }
}
