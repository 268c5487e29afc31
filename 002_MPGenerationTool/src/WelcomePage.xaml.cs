/*
 * Shows the welcome page and, once it has loaded, sets the title of the tab fetched by index at
 * construction to "Welcome".
 */
using System.Windows;
using System.Windows.Controls;

namespace MPGenerationTool {

    public partial class WelcomePage : Page {

        private readonly ClosableTabItem _tabItem;

        public WelcomePage(int tabIndex) {
            InitializeComponent();
            _tabItem = CommonUtilities.FetchTab(tabIndex);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e) {
            _tabItem.Title = "Welcome";
        }
    }
}
