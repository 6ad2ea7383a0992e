/*
 * A splash form whose constructor builds its controls through InitializeComponent and whose
 * Dispose releases the components container when disposing is true. Splash_Load does nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Gartaro.XUnity.DeveloperWorkplace.GUI
{
    public partial class Splash : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel outlinePanel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblTitleMain;
        /// <summary>
        /// The version label alone is public, so code outside the form can set its text before
        /// showing it.
        /// </summary>
        public System.Windows.Forms.Label lblVersionTitle;
        private System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.Label lblAuthors;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.Container components = null;

        public Splash()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);
        }

        private void Splash_Load(object sender, System.EventArgs e)
        {
        }
    }
}
