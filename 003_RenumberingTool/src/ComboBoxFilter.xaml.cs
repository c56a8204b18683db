using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace RenumberingTool
{
    /// <summary>
    /// Interaction logic for ComboBoxFilter.xaml
    /// </summary>
    public partial class ComboBoxFilter : UserControl
    {
        public ComboBoxFilter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// List of Filters to select fabrication services
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(ComboBoxFilter), new PropertyMetadata(null));

        /// <summary>
        /// Checkbox text
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ComboBoxFilter), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Default checkbox text
        /// </summary>
        public static readonly DependencyProperty DefaultTextProperty =
            DependencyProperty.Register("DefaultText", typeof(string), typeof(ComboBoxFilter), new PropertyMetadata(string.Empty));

        /// <summary>
        /// List of filters to select fabrication services
        /// </summary>
        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set
            {
                ItemsComboBox.ItemsSource = (IEnumerable)value;
                SetValue(ItemsSourceProperty, value);
                CheckBox_Click();
            }
        }

        /// <summary>
        /// The Text for the DisplayBox
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// The DefaultText to switch to when Text is empty
        /// </summary>
        public string DefaultText
        {
            get => (string)GetValue(DefaultTextProperty);
            set => SetValue(DefaultTextProperty, value);
        }
        private void CheckBox_Click(object sender = null, RoutedEventArgs e = null)
        {
            Text = ItemsSource != null ? ItemsSource.ToString() : DefaultText; //if the source changed, update the value
            // if nothing is selected, display DefaultText
            if (string.IsNullOrEmpty(Text))
                Text = DefaultText;
        }
    }
}
