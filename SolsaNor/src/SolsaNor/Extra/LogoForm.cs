/*
 * Borderless splash window, centered and kept off the taskbar, that shows the intro image from the
 * resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SolsaNor.Extra
{
    public class LogoForm : Form
    {
        private IContainer components;

        public LogoForm()
        {
            InitializeComponent();
            this.BackColor = Color.Black;
            this.AllowTransparency = true;
            // Black is both the back colour and the transparency key, so black areas of the form
            // are see-through.
            this.TransparencyKey = this.BackColor;
            this.BackgroundImage = Properties.Resources.intro;
        }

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
            this.SuspendLayout();
            // 
            // LogoForm
            // 
            this.AutoScaleDimensions = new SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImageLayout = ImageLayout.Center;
            this.ClientSize = new Size(347, 496);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "LogoForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "LogoForm";
            this.ResumeLayout(false);
        }
    }
}
