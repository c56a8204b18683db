/*
 * Shows a fixed-size, topmost window holding a banner and a form-filling activation control, built
 * by InitializeComponent; the constructor then points that control at Program's API address and
 * version when they are set.
 */
namespace Activation {
    using Talnelia.App.Controls;
    using Talnelia.MachineActivation.Properties;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    
    public class ActivationForm : System.Windows.Forms.Form {
        
        private System.ComponentModel.IContainer components;
        
        private Talnelia.App.Controls.TalneliaBanner banner;
        
        private Talnelia.App.Controls.TalneliaLicensingActivationCtrl activationControl;
        
        public ActivationForm() {
            this.InitializeComponent();
            // Must follow InitializeComponent so these overwrite the values it assigned; a null or
            // empty Program value keeps the InitializeComponent value.
            if ((string.IsNullOrEmpty(Program.ApiAddress) 
                        == false)) {
                this.activationControl.ApiAddress = Program.ApiAddress;
            }
            if ((string.IsNullOrEmpty(Program.ApiVersion) 
                        == false)) {
                this.activationControl.ApiVersion = Program.ApiVersion;
            }
        }
        
        protected override void Dispose(bool disposing) {
            if ((disposing && (this.components != null))) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            this.banner = new Talnelia.App.Controls.TalneliaBanner();
            this.activationControl = new Talnelia.App.Controls.TalneliaLicensingActivationCtrl();
            this.SuspendLayout();
            //
            // banner
            //
            this.banner.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right)));
            this.banner.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.banner.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.banner.Location = new System.Drawing.Point(0, 0);
            this.banner.Margin = new System.Windows.Forms.Padding(2);
            this.banner.Name = StringPool.ReadString(1);
            this.banner.Size = new System.Drawing.Size(539, 40);
            this.banner.TabIndex = 1;
            //
            // activationControl
            //
            this.activationControl.ApiAddress = StringPool.ReadString(24);
            this.activationControl.ApiVersion = StringPool.ReadString(73);
            this.activationControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.activationControl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.activationControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.activationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.activationControl.Location = new System.Drawing.Point(0, 0);
            this.activationControl.Margin = new System.Windows.Forms.Padding(4);
            this.activationControl.Name = StringPool.ReadString(76);
            this.activationControl.RequiredProductId = new int[0];
            this.activationControl.Size = new System.Drawing.Size(539, 231);
            this.activationControl.TabIndex = 2;
            //
            // ActivationForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(539, 231);
            this.Controls.Add(this.banner);
            this.Controls.Add(this.activationControl);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(555, 270);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(555, 270);
            this.Name = StringPool.ReadString(133);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringPool.ReadString(154);
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
