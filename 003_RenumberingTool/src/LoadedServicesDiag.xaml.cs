/*
 * Lists every fabrication service loaded in the Revit document's fabrication configuration, each
 * unchecked at first. The select and deselect buttons set every entry's IsChecked. OK copies every
 * entry, checked or not, into the shared static list and closes with a true result; Cancel sets a
 * false result.
 */
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;

namespace RenumberingTool
{
    /// <summary>
    /// Interaction logic for LoadedServicesDiag.xaml
    /// </summary>
    public partial class LoadedServicesDiag : Window
    {
        public LoadedServicesDiag(Document doc)
        {
            InitializeComponent();

            FabricationConfiguration configuration = FabricationConfiguration.GetFabricationConfiguration(doc);
            foreach (FabricationService service in configuration.GetAllLoadedServices())
            {
                ServiceList.Items.Add(new ServiceFilter
                {
                    Name = service.Name,
                    ID = service.ServiceId.ToString(),
                    IsChecked = false
                });
            }       
        }

        /// <summary>
        /// Static, so it outlives the dialog and is shared by all instances; OK clears it before
        /// refilling so entries from an earlier run don't remain.
        /// </summary>
        public static List<ServiceFilter> ServiceFilter = new List<ServiceFilter>();

        private void SelectAllButton(object sender, RoutedEventArgs e)
        {
            foreach (var o in ServiceList.Items)
            {
                ((ServiceFilter)o).IsChecked = true;
            }
            // Redraws the list so the changed IsChecked values show.
            ServiceList.Items.Refresh();
        }

        private void DeselectAllButton(object sender, RoutedEventArgs e)
        {
            foreach (var o in ServiceList.Items)
            {
                ((ServiceFilter)o).IsChecked = false;
            }
            ServiceList.Items.Refresh();
        }

        private void OKButton(object sender, RoutedEventArgs e)
        {
            ServiceFilter.Clear();
            foreach (var o in ServiceList.Items)
            {
                ServiceFilter.Add((ServiceFilter)o);
            }

            DialogResult = true;
            Close();
        }

        private void CancelButton(object sender, RoutedEventArgs e)
        {
            // In a window opened with ShowDialog, setting DialogResult also closes it.
            DialogResult = false;
        }
    }
}
