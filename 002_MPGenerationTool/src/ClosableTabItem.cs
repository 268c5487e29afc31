/*
 * A WPF tab whose header holds a title label and a close button. It marks unsaved edits with a
 * trailing asterisk on the title: Edit and TitleChanging add the marker and Save strips it. The
 * close button asks for confirmation only while the marker is present, and it shows while the tab
 * is selected or hovered. A tab can be linked both ways to a tree Node.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MPGenerationTool.Resources;

namespace MPGenerationTool
{
    public class ClosableTabItem : TabItem
    {
        private string _title;
        public Node Node { get; set; }

        /// <summary>
        /// The setter writes both the header label and the backing field; the getter returns only
        /// the field.
        /// </summary>
        public string Title
        {
            set
            {
                ((ClosableHeader)Header).TitleLabel.Content = value;
                _title = value;
            }
            get
            {
                return _title;
            }
        }

        /// <summary>
        /// After this call Node.TabItem points back here, which AddPagetoTab uses to reuse a node's
        /// tab and CloseTab uses to unlink it.
        /// </summary>
        public void MapNodetoTab(Node node)
        {
            Node = node;
            Node.TabItem = this;
        }

        public ClosableTabItem()
        {
            Header = new ClosableHeader();
            ((ClosableHeader)Header).CloseButton.MouseEnter += closeButton_MouseEnter;
            ((ClosableHeader)Header).CloseButton.MouseLeave += closeButton_MouseLeave;
            ((ClosableHeader)Header).CloseButton.Click += closeButton_Click;
        }

        public void Save()
        {
            if (Title != null)
            {
                // Replace removes every asterisk in the title, not only a trailing one.
                Title = Title.Replace(CommonUtilities.Asterix, string.Empty);
            }
        }

        public void Edit()
        {
            if (Title != null && !Title.Contains(CommonUtilities.Asterix))
            {
                Title = Title + CommonUtilities.Asterix;
            }
        }

        public void TitleChanging(string newTitle)
        {
            // Unlike Edit, this appends without checking, so a renamed tab always shows as
            // unsaved.
            Title = newTitle + CommonUtilities.Asterix;
        }

        void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // A trailing asterisk means unsaved edits, so only then must the user answer Yes
            // before the tab closes.
            if (Title.ElementAt(Title.Length - 1).Equals(CommonUtilities.Asterix[0]))
            {
                MessageBoxResult msgResult = MessageBox.Show(ToolResources.TabCloseMessage, ToolResources.Note, MessageBoxButton.YesNo,MessageBoxImage.Warning);
                if (msgResult == MessageBoxResult.Yes)
                {
                    CloseTab();
                }
            }
            else
            {
                CloseTab();
            }
        }

        public void CloseTab()
        {
            if (Node != null)
            {
                // Clearing the back-link lets a later NavigateToPage open a fresh tab for this
                // node.
                Node.TabItem = null;
            }
            ((TabControl)Parent).Items.Remove(this);
        }

        void closeButton_MouseLeave(object sender, MouseEventArgs e)
        {
            ((ClosableHeader)Header).CloseButton.Foreground = Brushes.Black;
        }

        void closeButton_MouseEnter(object sender, MouseEventArgs e)
        {
            ((ClosableHeader)Header).CloseButton.Foreground = Brushes.Red;
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            ((ClosableHeader)Header).CloseButton.Visibility = Visibility.Visible;
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);
            ((ClosableHeader)Header).CloseButton.Visibility = Visibility.Hidden;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            ((ClosableHeader)Header).CloseButton.Visibility = Visibility.Visible;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // A selected tab keeps its close button visible after the pointer leaves.
            if (!IsSelected)
            {
                ((ClosableHeader)Header).CloseButton.Visibility = Visibility.Hidden;
            }
        }
    }
}
