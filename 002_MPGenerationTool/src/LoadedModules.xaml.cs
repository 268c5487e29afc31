using System.Windows;
using System.Windows.Controls;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for LoadedModules.xaml
    /// </summary>
    public partial class LoadedModules : Window
    {
        public LoadedModules()
        {
            // Builds the XAML content, so modulesStack is null until this call returns.
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
