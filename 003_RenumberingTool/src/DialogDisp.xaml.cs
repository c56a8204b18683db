/*
 * A window that displays progress by setting its PercentBar control's value each time
 * UpdateProgressBar is called.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenumberingTool
{
    /// <summary>
    /// Interaction logic for DialogDisp.xaml
    /// </summary>
    public partial class DialogDisp : Window
    {
        public DialogDisp()
        {
            InitializeComponent();
        }

        public void UpdateProgressBar(int percentage)
        {
            // The value is passed through unchanged, and WPF keeps it within the bar's Minimum and
            // Maximum.
            PercentBar.Value = percentage;
        }
    }
}
