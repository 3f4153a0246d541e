/*
 * An IP block that draws a Pong field in a Windows Forms window and is driven by simulator pins.
 * SetParameter collects width and height. The call that leaves both set starts a background
 * thread, which builds the form and its control and then blocks in ShowDialog. On each simulation
 * cycle, Run reads four value pins and four readiness flags from ioValues and copies each flag to
 * its matching do_read output. When ball x and both paddles are readable, it also pushes the
 * positions to the control. CheckTerminal matches each pin number to its one expected name and
 * direction.
 */
using System;
using System.Windows.Forms;
using Peltatro.Gezel.Simulator.Reference;
using System.Diagnostics;
using System.Threading;

namespace Peltatro.Gezel.Simulator.Reference.IpBlocks
{
	[IpBlock("weazelpongdisplay")]
	public class PeltatroPongDisplay : AbstractIpBlock
	{
		#region Constants

		/// <summary>
		/// Pins 0 to 7 are inputs that alternate between a readiness flag and its value. Pins 8 to
		/// 11 are outputs, one do_read for each value.
		/// </summary>
		private const int LeftPaddleYCanReadPinNumber = 0;
		private const int LeftPaddleYPinNumber = 1;
		private const int LeftPaddleYDoReadPinNumber = 8;
		private const int RightPaddleYCanReadPinNumber = 2;
		private const int RightPaddleYPinNumber = 3;
		private const int RightPaddleYDoReadPinNumber = 9;
		private const int BallXCanReadPinNumber = 4;
		private const int BallXPinNumber = 5;
		private const int BallXDoReadPinNumber = 10;
		private const int BallYCanReadPinNumber = 6;
		private const int BallYPinNumber = 7;
		private const int BallYDoReadPinNumber = 11;
		#endregion

		/// <summary>
		/// The window thread creates this in RunThread, and Run reads it, so it stays null until
		/// that thread reaches it.
		/// </summary>
		private PongDisplayControl displayControl;
		/// <summary>
		/// -1 means the value has not been set yet. The window starts only once both fields hold
		/// other values.
		/// </summary>
		private int fieldHeight = -1;
		private int fieldWidth = -1;

		public PeltatroPongDisplay(string name) : base(name)
		{
		}

		/// <summary>
		/// Runs on its own thread and sizes the form's client area to the width and height
		/// parameters.
		/// </summary>
		private void RunThread()
		{
			Form frm = new Form();

			this.displayControl = new PongDisplayControl();
			this.displayControl.Dock = DockStyle.Fill;

			frm.Controls.Add(this.displayControl);

			frm.ActiveControl = displayControl;
			frm.ClientSize = new System.Drawing.Size(fieldWidth, fieldHeight);
			// ShowDialog runs the form's message loop on this thread and blocks until the window
			// closes.
			frm.ShowDialog();
		}


		public override void SetParameter(string parameter)
		{
			// Parameters have the form name=value. For example, " width = 320 " gives the name
			// "width" and the value "320".
			string attrName = parameter.Substring(0, parameter.IndexOf('=')).Trim();
			string attrValue = parameter.Substring(parameter.IndexOf('=') + 1).Trim();

			// Names other than width and height are ignored. Int32.Parse throws if the value is
			// not a number.
			if(attrName == "width")
				this.fieldWidth = Int32.Parse(attrValue);
			else if(attrName == "height")
				this.fieldHeight = Int32.Parse(attrValue);

			if(this.fieldHeight != -1 && this.fieldWidth != -1)
			{
				Thread t = new Thread(new ThreadStart(RunThread));
				// A background thread, so the open window does not keep the process alive once all
				// foreground threads have ended.
				t.IsBackground = true;
				t.Start();
			}
		}

		/// <summary>
		/// Returns true only when both the name and the direction match what pin n expects. An
		/// unknown pin number throws instead of returning false.
		/// </summary>
		public override bool CheckTerminal(int n, string tname, AbstractIpBlock.IoDirection dir)
		{

			switch(n)
			{

				case LeftPaddleYCanReadPinNumber:
					return dir == AbstractIpBlock.IoDirection.Input
						   && tname == "position_left_paddle_y_can_read";

				case LeftPaddleYPinNumber:
					return dir == AbstractIpBlock.IoDirection.Input
						   && tname == "position_left_paddle_y";

				case LeftPaddleYDoReadPinNumber:
					return dir == AbstractIpBlock.IoDirection.Output
							&& tname == "position_left_paddle_y_do_read";

				case RightPaddleYCanReadPinNumber:
					return dir == AbstractIpBlock.IoDirection.Input
						   && tname == "position_right_paddle_y_can_read";

				case RightPaddleYPinNumber:
					return dir == AbstractIpBlock.IoDirection.Input
						   && tname == "position_right_paddle_y";

				case RightPaddleYDoReadPinNumber:
					return dir == AbstractIpBlock.IoDirection.Output
							&& tname == "position_right_paddle_y_do_read";

				case BallXCanReadPinNumber:
					return dir == AbstractIpBlock.IoDirection.Input
						   && tname == "position_ball_x_can_read";

				case BallXPinNumber:
					return dir == AbstractIpBlock.IoDirection.Input
						   && tname == "position_ball_x";

				case BallXDoReadPinNumber:
					return dir == AbstractIpBlock.IoDirection.Output
							&& tname == "position_ball_x_do_read";

				case BallYCanReadPinNumber:
					return dir == AbstractIpBlock.IoDirection.Input
						   && tname == "position_ball_y_can_read";

				case BallYPinNumber:
					return dir == AbstractIpBlock.IoDirection.Input
						   && tname == "position_ball_y";

				case BallYDoReadPinNumber:
					return dir == AbstractIpBlock.IoDirection.Output
							&& tname == "position_ball_y_do_read";

				default:
					throw new NotSupportedException("CheckTerminal() unknown 'n' value (" + n + ")");
			}
		}

		public override void Run()
		{
			try
			{
				// All inputs are read before any output is assigned in this cycle.
				int ballx_can_read = ioValues[BallXCanReadPinNumber].ToInt();

				int ballx = ioValues[BallXPinNumber].ToInt();

				int bally_can_read = ioValues[BallYCanReadPinNumber].ToInt();

				int bally = ioValues[BallYPinNumber].ToInt();

				int position_left_paddle_y_can_read = ioValues[LeftPaddleYCanReadPinNumber].ToInt();

				int position_left_paddle_y = ioValues[LeftPaddleYPinNumber].ToInt();

				int position_right_paddle_y_can_read = ioValues[RightPaddleYCanReadPinNumber].ToInt();

				int position_right_paddle_y = ioValues[RightPaddleYPinNumber].ToInt();

				// Only a flag equal to exactly 1 counts as readable. Any other value drives
				// do_read to 0.
				if(ballx_can_read == 1)
					ioValues[BallXDoReadPinNumber].Assign(1);
				else
					ioValues[BallXDoReadPinNumber].Assign(0);

				if(bally_can_read == 1)
					ioValues[BallYDoReadPinNumber].Assign(1);
				else
					ioValues[BallYDoReadPinNumber].Assign(0);

				if(position_left_paddle_y_can_read == 1)
					ioValues[LeftPaddleYDoReadPinNumber].Assign(1);
				else
					ioValues[LeftPaddleYDoReadPinNumber].Assign(0);

				if(position_right_paddle_y_can_read == 1)
					ioValues[RightPaddleYDoReadPinNumber].Assign(1);
				else
					ioValues[RightPaddleYDoReadPinNumber].Assign(0);

				// The display is redrawn only when ball x and both paddles are readable; ball y's
				// flag is not part of this check. The window thread creates the control, so the first
				// cycles may run before it exists.
				if(ballx_can_read == 1 && position_left_paddle_y_can_read == 1
					&& position_right_paddle_y_can_read == 1)
				{
					this.displayControl?.Update(ballx, bally, 10,
									position_left_paddle_y, 70, position_right_paddle_y);
				}

				// Pauses the calling thread for 20 ms on every cycle, whether or not the display
				// was redrawn.
				Thread.Sleep(20);

			} catch(Exception e)
			{
				// Any exception in the cycle is shown in a message box instead of propagating.
				// Show blocks the calling thread until the box is dismissed.
				System.Windows.Forms.MessageBox.Show(e.GetType() + " " + e.Message + " trace: \n" + e.StackTrace);
			}
		}

	}
}
