using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Controls
{
    /// <summary>
    ///A class inheriting user control to draw lines above the control.
    /// </summary>
    [ToolboxItem(false)]
    public class CustomBorderPanel : UserControl
    {
        /// <summary>
        ///A private member variable that holds a value of side for the 
        /// border line.
        /// </summary>
        [Category("Appearance")]
        private Border3DSide borderSide = Border3DSide.Bottom;

        /// <summary>
        ///A public property for actually getting and setting
        ///different values of side for the border line.
        /// </summary>
        public Border3DSide BorderSide
        {
            get
            {
                return borderSide;
            }
            set
            {
                // Any value is accepted and nothing is repainted here. The next paint uses it, and
                // any side other than Top or Bottom makes that paint throw.
                borderSide = value;
            }
        }

        /// <summary>
        ///A private member variable that holds a value of style for the 
        /// border line.
        /// </summary>
        [Category("Appearance")]
        private Border3DStyle borderStyle = Border3DStyle.RaisedInner;

        /// <summary>
        ///A public property for actually getting and setting
        ///different values of style for the border line.
        /// </summary>
        public Border3DStyle BorderStyle
        {
            get
            {
                return borderStyle;
            }
            set
            {
                // A new style is not drawn until the control next paints.
                borderStyle = value;
            }
        }

        /// <summary>
        ///A component generated constructor for this class.
        /// </summary>
        public CustomBorderPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        ///An especially overridden method of parent control for drawing the border line
        ///above this control.
        /// </summary>
        /// <param name="pe">
        ///A System.Windows.Forms.PaintEventArgs parameter that will
        ///contain actually PaintEventArgs of its base control.
        /// </param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // The base paint runs first so the border line is drawn over it.
            base.OnPaint(pe);

            // Only Top and Bottom are drawn. Any other side makes every paint throw
            // NotSupportedException.
            switch (BorderSide)
            {
                case Border3DSide.Top:
                    // Drawn with zero height at y = 1, one pixel below the top edge.
                    ControlPaint.DrawBorder3D(pe.Graphics, 0, 1, this.Width, 0, borderStyle);
                    break;

                case Border3DSide.Bottom:
                    // Drawn with zero height one pixel above the bottom edge, as Top mirrored.
                    ControlPaint.DrawBorder3D(pe.Graphics, 0, this.Height - 2, this.Width, 0, borderStyle);
                    break;

                default:

                    throw new NotSupportedException(string.Format("Border3DSide: {0} is not supported", borderSide));
            }
        }

        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

        }
    }
}
