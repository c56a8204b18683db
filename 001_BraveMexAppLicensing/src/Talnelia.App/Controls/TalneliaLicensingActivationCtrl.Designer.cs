using System;
using System.Windows.Forms;
namespace Talnelia.App.Controls
{
    partial class TalneliaLicensingActivationCtrl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this._btnCheckWebApi = new System.Windows.Forms.Button();
            this.btnActivate = new System.Windows.Forms.Button();
            this._licenseKeyInput = new System.Windows.Forms.TextBox();
            this.progWheel = new System.Windows.Forms.ProgressBar();
            this._resultBox = new System.Windows.Forms.TextBox();
            this._licenseKeyLabel = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this._lblControlBox = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnCheckWebApi
            // 
            this._btnCheckWebApi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnCheckWebApi.Location = new System.Drawing.Point(36, 198);
            this._btnCheckWebApi.Name = "btnCheckWebApi";
            this._btnCheckWebApi.Size = new System.Drawing.Size(111, 25);
            this._btnCheckWebApi.TabIndex = 16;
            this._btnCheckWebApi.Text = "Reconnect";
            this._btnCheckWebApi.UseVisualStyleBackColor = true;
            this._btnCheckWebApi.Visible = false;
            this._btnCheckWebApi.Click += new System.EventHandler(this.btnCheckWebApi_Click);
            // 
            // btnActivate
            // 
            this.btnActivate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnActivate.Enabled = false;
            this.btnActivate.Location = new System.Drawing.Point(396, 198);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(111, 25);
            this.btnActivate.TabIndex = 3;
            this.btnActivate.Text = "Activate";
            this.btnActivate.UseVisualStyleBackColor = true;
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // licenseKeyInput
            // 
            this._licenseKeyInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._licenseKeyInput.Enabled = false;
            this._licenseKeyInput.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._licenseKeyInput.Location = new System.Drawing.Point(36, 159);
            this._licenseKeyInput.Name = "licenseKeyInput";
            this._licenseKeyInput.Size = new System.Drawing.Size(471, 21);
            this._licenseKeyInput.TabIndex = 1;
            this._licenseKeyInput.TextChanged += new System.EventHandler(this.LicenseKeyInput_TextChanged);
            // 
            // FormLoader
            // 
            this.progWheel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progWheel.Location = new System.Drawing.Point(0, 40);
            this.progWheel.Name = "FormLoader";
            this.progWheel.Size = new System.Drawing.Size(536, 5);
            this.progWheel.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progWheel.TabIndex = 21;
            this.progWheel.Visible = false;
            // 
            // resultBox
            // 
            this._resultBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._resultBox.BackColor = System.Drawing.SystemColors.Control;
            this._resultBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._resultBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._resultBox.Location = new System.Drawing.Point(35, 84);
            this._resultBox.Multiline = true;
            this._resultBox.Name = "resultBox";
            this._resultBox.ReadOnly = true;
            this._resultBox.Size = new System.Drawing.Size(472, 46);
            this._resultBox.TabIndex = 100;
            this._resultBox.TabStop = false;
            this._resultBox.TextChanged += new System.EventHandler(this._resultBox_TextChanged);
            // 
            // licenseKeyLabel
            // 
            this._licenseKeyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._licenseKeyLabel.AutoSize = true;
            this._licenseKeyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._licenseKeyLabel.Location = new System.Drawing.Point(32, 137);
            this._licenseKeyLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._licenseKeyLabel.Name = "licenseKeyLabel";
            this._licenseKeyLabel.Size = new System.Drawing.Size(73, 15);
            this._licenseKeyLabel.TabIndex = 13;
            this._licenseKeyLabel.Text = "License Key:";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(315, 198);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.TabIndex = 101;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblControlBox
            // 
            this._lblControlBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lblControlBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this._lblControlBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblControlBox.Location = new System.Drawing.Point(0, 40);
            this._lblControlBox.Name = "lblControlBox";
            this._lblControlBox.Padding = new System.Windows.Forms.Padding(32, 0, 0, 4);
            this._lblControlBox.Size = new System.Drawing.Size(536, 27);
            this._lblControlBox.TabIndex = 102;
            this._lblControlBox.Text = "Control Box";
            this._lblControlBox.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // LicensingActivationCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this._resultBox);
            this.Controls.Add(this.progWheel);
            this.Controls.Add(this._licenseKeyInput);
            this.Controls.Add(this.btnActivate);
            this.Controls.Add(this._btnCheckWebApi);
            this.Controls.Add(this._licenseKeyLabel);
            this.Controls.Add(this._lblControlBox);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "LicensingActivationCtrl";
            this.Size = new System.Drawing.Size(536, 245);
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void InitControlValuesFromSettings(string productDescription)
        {
            Core.ProductDescription = productDescription;

            try
            {
                var activation = Core.GetActivationFromDisk();
                if (activation == null)
                {
                    return;
                }

                _licenseKeyInput.Text = Talnelia.Util.Text.Cipher(activation.Activation.LicenseKey, "vv", false, true).ToUpper();
            }
            catch (Exception) { }
        }

        private System.Windows.Forms.Button _btnCheckWebApi;
        private System.Windows.Forms.Button btnActivate;
        private System.Windows.Forms.TextBox _licenseKeyInput;
        private System.Windows.Forms.ProgressBar progWheel;
        private System.Windows.Forms.TextBox _resultBox;
        private System.Windows.Forms.Label _licenseKeyLabel;
        private Button btnClose;
        private Label _lblControlBox;
    }
}
