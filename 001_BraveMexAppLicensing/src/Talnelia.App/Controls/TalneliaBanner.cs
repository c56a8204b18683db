/*
 * Shows a banner in which a panel, painted as a horizontal orange-to-white gradient, holds two
 * clickable brand images. Clicking either image passes string-table entry 1 to Process.Start. The
 * control and its panel both redraw whenever their size changes. The panel is kept the same size
 * as the control.
 */
using Talnelia.Bootstrap;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Talnelia.App.Controls
{
    public class TalneliaBanner : UserControl
    {
        #region fields

        private IContainer components;
        private ToolTip toolTip;
        private PictureBox pbBlocks;
        private PictureBox pbText;
        private GradientPanel panelGradient;

        #endregion

        #region constructor

        public TalneliaBanner()
        {
            // Repaints the whole control on every size change, not just the newly exposed area.
            ResizeRedraw = true;
            InitializeComponent();

            // Both images share one handler, so clicking either one has the same effect.
            pbBlocks.Click += pb_Click;
            pbText.Click += pb_Click;
        }

        #endregion

        #region event handlers

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Keeps the gradient panel matching the control after each resize.
            panelGradient.Size = Size;
        }

        private void pb_Click(object sender, EventArgs e)
        {
            Process.Start(StringTable.ReadString(1));
        }

        #endregion

        #region designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            toolTip = new ToolTip(components);
            pbText = new PictureBox();
            pbBlocks = new PictureBox();
            panelGradient = new GradientPanel();
            ((ISupportInitialize)pbText).BeginInit();
            ((ISupportInitialize)pbBlocks).BeginInit();
            panelGradient.SuspendLayout();
            SuspendLayout();

            // pbText
            pbText.BackColor = Color.Transparent;
            pbText.Cursor = Cursors.Hand;
            pbText.Dock = DockStyle.Right;
            pbText.Image = BrandImages.TalneliaText;
            pbText.InitialImage = null;
            pbText.Location = new Point(342, 2);
            pbText.Margin = new Padding(2, 2, 5, 2);
            pbText.MaximumSize = new Size(76, 33);
            pbText.Name = StringTable.ReadString(8916);
            pbText.Size = new Size(76, 33);
            pbText.SizeMode = PictureBoxSizeMode.Zoom;
            pbText.TabIndex = 1;
            pbText.TabStop = false;
            toolTip.SetToolTip(pbText, StringTable.ReadString(8953));

            // pbBlocks
            pbBlocks.BackColor = Color.Transparent;
            pbBlocks.Cursor = Cursors.Hand;
            pbBlocks.Image = BrandImages.TalneliaBlocks;
            pbBlocks.Location = new Point(15, 3);
            pbBlocks.Margin = new Padding(2);
            pbBlocks.MaximumSize = new Size(25, 30);
            pbBlocks.Name = StringTable.ReadString(9018);
            pbBlocks.Size = new Size(25, 30);
            pbBlocks.SizeMode = PictureBoxSizeMode.Zoom;
            pbBlocks.TabIndex = 0;
            pbBlocks.TabStop = false;
            toolTip.SetToolTip(pbBlocks, StringTable.ReadString(8953));

            // panelGradient
            panelGradient.Controls.Add(pbText);
            panelGradient.Controls.Add(pbBlocks);
            panelGradient.Dock = DockStyle.Fill;
            panelGradient.Location = new Point(0, 0);
            panelGradient.Margin = new Padding(2);
            panelGradient.Name = StringTable.ReadString(9055);
            panelGradient.Padding = new Padding(2);
            panelGradient.Size = new Size(420, 40);
            panelGradient.TabIndex = 0;

            // TalneliaBanner
            AutoScaleMode = AutoScaleMode.Inherit;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackgroundImageLayout = ImageLayout.Center;
            Controls.Add(panelGradient);
            Margin = new Padding(2);
            Name = StringTable.ReadString(9088);
            Size = new Size(420, 40);

            ((ISupportInitialize)pbText).EndInit();
            ((ISupportInitialize)pbBlocks).EndInit();
            panelGradient.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}

namespace Talnelia.Bootstrap
{
    internal class GradientPanel : Panel
    {
        /// <summary>
        /// The color at the left edge of the gradient, which fades to white on the right.
        /// </summary>
        private System.Drawing.Color CustomOrange = System.Drawing.Color.FromArgb(221, 88, 38);

        public GradientPanel()
        {
            ResizeRedraw = true;
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // A LinearGradientBrush cannot be built from a rectangle of zero width or height, so
            // painting is skipped in that case.
            if (ClientRectangle.Width > 0 && ClientRectangle.Height > 0)
            using (System.Drawing.Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle, CustomOrange, System.Drawing.Color.White, System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
            e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }
}
