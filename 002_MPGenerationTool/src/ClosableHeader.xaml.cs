using System.Windows.Controls;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for ClosableHeader.xaml
    /// </summary>
    public partial class ClosableHeader : UserControl
    {
        /// <summary>
        /// Title and close button are wired by the code that hosts this header.
        /// </summary>
        public ClosableHeader()
        {
            // Creates TitleLabel and CloseButton; they are null before this call.
            InitializeComponent();
        }
    }
}
