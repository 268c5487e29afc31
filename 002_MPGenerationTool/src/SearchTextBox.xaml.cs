/*
 * A search field control that wraps a text box showing placeholder text from
 * FormResources.DefaultSearchText, plus a search button and a clear button. The placeholder is
 * removed when the box gains focus and restored when it loses focus while empty. Clicking the
 * buttons raises the bubbling routed events Click and Clear, so containing elements can handle a
 * search or reset. The clear button turns red while the pointer is over it.
 */
using MPGenerationTool.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for SearchTextBox.xaml
    /// </summary>
    public partial class SearchTextBox : UserControl
    {
        public SearchTextBox()
        {
            InitializeComponent();
            ClearButton.MouseEnter += ClearButton_MouseEnter;
            ClearButton.MouseLeave += ClearButton_MouseLeave;
            // Starts out showing the placeholder. Readers of Text must therefore treat
            // DefaultSearchText as meaning "no search".
            Text = FormResources.DefaultSearchText;
        }

        private void ClearButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ClearButton.Foreground = Brushes.Black;
        }

        private void ClearButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ClearButton.Foreground = Brushes.Red;
        }
        
        public string Text
        {
            get { return SearchBox.Text;}
            set { SearchBox.Text = value;}
        }

        public string BoxWidth
        {
            set { SearchGrid.Width = System.Convert.ToDouble(value); }
        }

        /// <summary>
        /// Bubbling strategy: the event travels up from this control, so any ancestor, such as the
        /// hosting page, can attach a handler.
        /// </summary>
        public static RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        public static RoutedEvent ClearEvent = EventManager.RegisterRoutedEvent("Clear", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        public event RoutedEventHandler Clear
        {
            add { AddHandler(ClearEvent, value); }
            remove { RemoveHandler(ClearEvent, value); }
        }

        /// <summary>
        /// Text is reset to the placeholder before Clear is raised. Handlers therefore see
        /// DefaultSearchText, not an empty string.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            Text = FormResources.DefaultSearchText;
            RoutedEventArgs newClearEventArgs = new RoutedEventArgs(SearchTextBox.ClearEvent, this);
            RaiseEvent(newClearEventArgs);

        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(SearchTextBox.ClickEvent, this);
            RaiseEvent(newEventArgs);
        }

        private void searchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void SearchBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // The IsLoaded check ignores focus changes that happen before the control is loaded.
            if(IsLoaded && string.IsNullOrEmpty(Text))
            {
                Text = FormResources.DefaultSearchText;
            }
        }

        private void SearchBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Clears only an exact match with the placeholder. Typed text that happens to equal it
            // is cleared as well.
            if(IsLoaded && Text.Equals(FormResources.DefaultSearchText))
            {
                Text = string.Empty;
            }
        }

        /// <summary>
        /// Write-only. Disabling makes the box read-only and disables the search button, while the
        /// clear button stays active.
        /// </summary>
        public bool Enabled
        {
            set
            {
                if (value)
                {
                    SearchBox.IsReadOnly = false;
                    SearchButton.IsEnabled = true;
                }
                else
                {
                    SearchBox.IsReadOnly = true;
                    SearchButton.IsEnabled = false;
                }
            }
        }
    }
}
