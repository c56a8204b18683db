/*
 * A dialog lists the ParameterFilter items it is given. On OK it copies every listed item into the
 * static IgnoreList and closes with a true result; Cancel closes with false and leaves IgnoreList
 * as it was.
 */
using System.Collections.Generic;
using System.Windows;

namespace RenumberingTool
{
    /// <summary>
    /// Interaction logic for RenumberFilterWindow.xaml: the fields the View grouping ignores
    /// </summary>
    public partial class RenumberFilterWindow : Window
    {
        public RenumberFilterWindow(List<ParameterFilter> columns)
        {
            InitializeComponent();
            FieldList.ItemsSource = columns;
        }

        /// <summary>
        /// Static, so it is shared by every window instance and outlives each dialog; each OK
        /// clears and refills it.
        /// </summary>
        public static List<ParameterFilter> IgnoreList = new List<ParameterFilter>();

        private void OKButton(object sender, RoutedEventArgs e)
        {
            IgnoreList.Clear();
            foreach (var o in FieldList.Items)
            {
                IgnoreList.Add((ParameterFilter)o);
            }

            // Setting DialogResult closes a window shown with ShowDialog and makes that call
            // return the value.
            DialogResult = true;
        }

        private void CancelButton(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
