/*
 * Window that lists each module name loaded in the shared default registry's tree, one text line
 * apiece.
 */
using System.Windows;
using System.Windows.Controls;
using Lextm.SharpSnmpLib.Mib;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for LoadedModules.xaml
    /// </summary>
    public partial class LoadedModules : Window
    {
        public LoadedModules()
        {
            InitializeComponent();
            // Read once here, so modules loaded afterwards appear only in a newly opened window.
            foreach (string module in DefaultObjectRegistry.Instance.Tree.LoadedModules)
            {
                modulesStack.Children.Add(new TextBlock { Text = module });
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
