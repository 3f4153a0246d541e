/*
 * Shows an array of decoded instructions in a read-only grid, in its own non-modal window. Show
 * builds a new form on each call, binds the array as the grid's data source, and sets a monospaced
 * font. A static ColumnAdded handler then relabels two of the grid's columns.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Microblaze.Simulator.Engine {
    public partial class DisassemblerViewForm : Form {
        public DisassemblerViewForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Owned components are disposed only on an explicit Dispose, before the base form releases
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.instructionGridView = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.instructionGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // instructionGridView
            // 
            this.instructionGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.instructionGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.instructionGridView.Location = new System.Drawing.Point(12, 12);
            this.instructionGridView.MultiSelect = false;
            this.instructionGridView.Name = "instructionGridView";
            this.instructionGridView.ReadOnly = true;
            this.instructionGridView.RowTemplate.Height = 18;
            this.instructionGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.instructionGridView.Size = new System.Drawing.Size(541, 219);
            this.instructionGridView.TabIndex = 0;
            // 
            // DisassemblerViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(565, 243);
            this.Controls.Add(this.instructionGridView);
            this.Name = "DisassemblerViewForm";
            this.Text = "DisassemblerViewForm";
            ((System.ComponentModel.ISupportInitialize)(this.instructionGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView instructionGridView;
        private System.ComponentModel.IContainer components = null;
        #region PublicMethods
        /// <summary>
        /// Binds the instructions array directly as the grid's data source and opens a non-modal
        /// window.
        /// </summary>
        public static void Show(Instruction[] instructions) {
            // A new form is created on each call and no reference is kept, so several windows can
            // be open at once.
            DisassemblerViewForm form = new DisassemblerViewForm();
            form.instructionGridView.Font = new System.Drawing.Font("Courier New", 8, FontStyle.Regular);
            form.instructionGridView.DataSource = instructions;
            // The handler is attached after DataSource is set, so it only affects columns that are
            // added later.
            form.instructionGridView.ColumnAdded += new DataGridViewColumnEventHandler(instructionGridView_ColumnAdded);
            
            form.Show();
        }

			#endregion
        /// <summary>
        /// One static handler serves every form, so it works only from the event arguments and
        /// ignores sender.
        /// </summary>
        private static void instructionGridView_ColumnAdded(object sender, DataGridViewColumnEventArgs e) {                
            // Columns are recognised by their incoming header text, so renaming a property on
            // Instruction stops the relabelling.
            if (e.Column.HeaderText == "HexAddress") {
                e.Column.HeaderText = "Address";
                e.Column.Width = 100;
            } else if (e.Column.HeaderText == "Mnemonic") {
                // Clearing the header and filling the remaining width gives the mnemonic column
                // all the space the address column leaves.
                e.Column.HeaderText = "";
                e.Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;                
            }
        }

    }


}
