/*
 * Dialog that shows the selected elements' parameter groups in a grid: the constructor stores the
 * list, builds the XAML controls, then has MainDataContext fill ParameterGrid from that list.
 * Cancel and OK both only close the window.
 */
using System.Collections.Generic;
using System.Windows;
using static RenumberingTool.RenumberTool;

namespace RenumberingTool
{
    public partial class ViewElements : Window
    {
        List<XParameterGroup> SelectedElementsList = new List<XParameterGroup>();

        public ViewElements(List<XParameterGroup> selectedElementsList)
        {
            SelectedElementsList = selectedElementsList;
            // Must run before the grid load below, since ParameterGrid is created by the XAML
            // build.
            InitializeComponent();
            MainDataContext.LoadSelectedElementsDataGrid(ParameterGrid, SelectedElementsList);
        }

        /// <summary>
        /// Static, so one list is shared by every ViewElements window and outlives each dialog.
        /// </summary>
        public static List<ParameterFilter> IgnoreList = new List<ParameterFilter>();

        void CancelButton(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void OKButton(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void WindowLoaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
