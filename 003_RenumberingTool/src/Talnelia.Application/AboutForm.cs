/*
 * Builds in code a fixed dialog showing an assembly's name and version with an OK button; the
 * title and label text come from the assembly's name.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Talnelia.Application.Utils
{
    /// <summary>The about box: the add-in's name and version</summary>
    public class AboutForm : Form
    {
        public AboutForm(Assembly assembly)
        {
            AssemblyName name = assembly.GetName();
            Text = "About " + name.Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            // With GrowAndShrink the form fits its layout panel, so no fixed size is needed.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var text = new Label { AutoSize = true, Margin = new Padding(20), Text = name.Name + "\r\nVersion " + name.Version };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
            var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
            layout.Controls.Add(text);
            layout.Controls.Add(ok);
            Controls.Add(layout);
            // The button's DialogResult closes the form when it is shown modally, and AcceptButton
            // makes Enter press it.
            AcceptButton = ok;
        }
    }
}
