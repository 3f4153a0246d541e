using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Microblaze.Simulator.Engine {
    public partial class DisassemblerViewForm : Form {
        public DisassemblerViewForm() {
            InitializeComponent();
        }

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
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(12, 12);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowTemplate.Height = 18;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(541, 219);
            this.dataGridView1.TabIndex = 0;
            // 
            // DisassemblerViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(565, 243);
            this.Controls.Add(this.dataGridView1);
            this.Name = "DisassemblerViewForm";
            this.Text = "DisassemblerViewForm";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.ComponentModel.IContainer components = null;
        #region PublicMethods
        /// <summary>
        /// Binds the instructions array directly as the grid's data source and opens a non-modal
        /// window.
        /// </summary>
        public static void Show(Instruction[] instructions) {
            DisassemblerViewForm disasm = new DisassemblerViewForm();
            disasm.dataGridView1.Font = new System.Drawing.Font("Courier New", 8, FontStyle.Regular);
            disasm.dataGridView1.DataSource = instructions;
            // The handler is attached after DataSource is set, so it only affects columns that are
            // added later.
            disasm.dataGridView1.ColumnAdded += new DataGridViewColumnEventHandler(dataGridView1_ColumnAdded);
            
            disasm.Show();
        }

			#endregion
        private static void dataGridView1_ColumnAdded(object sender, DataGridViewColumnEventArgs e) {                
            if (e.Column.HeaderText == "HexAddress") {
                e.Column.HeaderText = "Address";
                e.Column.Width = 100;
            } else if (e.Column.HeaderText == "Mnemonic") {
                e.Column.HeaderText = "";
                e.Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;                
            }
        }

    }


}
