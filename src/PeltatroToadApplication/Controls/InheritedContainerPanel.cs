namespace Peltatro.Toad.Application.Controls
{
    /// <summary>
    /// Adds its own component container to ContainerPanel; it has its own InitializeComponent, and
    /// the base constructor still runs, so this too gets the default console page.
    /// </summary>
    public class InheritedContainerPanel : ContainerPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public InheritedContainerPanel()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes only its own container and then hands the rest to the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
