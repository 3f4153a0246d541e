using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Gezel.Simulator.Reference.IpBlocks
{
    /// <summary>
    /// The pong field: a ball and two paddles on black. Update is called from the simulation
    /// thread and moves them and redraws on the control's own thread.
    /// </summary>
    public class PongDisplayControl : UserControl
    {
        private Rectangle ball, leftPaddle, rightPaddle;

        public PongDisplayControl()
        {
            DoubleBuffered = true;
            BackColor = Color.Black;
        }

        public void Update(int ballX, int ballY, int ballSize, int leftPaddleY, int paddleHeight, int rightPaddleY)
        {
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)delegate
                {
                    ball = new Rectangle(ballX, ballY, ballSize, ballSize);
                    leftPaddle = new Rectangle(0, leftPaddleY, ballSize, paddleHeight);
                    rightPaddle = new Rectangle(Width - ballSize, rightPaddleY, ballSize, paddleHeight);
                    Invalidate();
                });
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillEllipse(Brushes.White, ball);
            e.Graphics.FillRectangle(Brushes.White, leftPaddle);
            e.Graphics.FillRectangle(Brushes.White, rightPaddle);
        }
    }
}
