/*
 * Edits the manifest's Id, Name and Version in a closable tab and saves them to an XML file named
 * after the Id. Typing marks the tab as edited and enables Save. Save validates the three boxes,
 * copies their text into the shared manifest, attaches it to the tree node, sets the output path
 * and saves the tab. Loading the page shows the output folder, and for a new node it also marks
 * the tab as edited and maps the node to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for Devices.xaml
    /// </summary>
    public partial class DevicesInfo
    {
        #region Initializations

        /// <summary>
        /// Tab that hosts this form, looked up by index at construction; its Edit and Save calls
        /// track unsaved changes.
        /// </summary>
        private readonly ClosableTabItem _tabItem;
        private readonly Node _updateNode;
        /// <summary>
        /// Stays true until the first load of a node that already holds a manifest, so the tab
        /// title is set only on that first load.
        /// </summary>
        private bool _formOpenedFirst;

        #endregion Initializations

        #region Constructors

        public DevicesInfo(Node node, int tabIndex)
        {
            InitializeComponent();
            _updateNode = node;
            _tabItem = CommonUtilities.FetchTab(tabIndex);
            DataContext = CommonUtilities.FetchManifest();
            _formOpenedFirst = true;
            // Save starts disabled and is enabled only by an edit made after the page has loaded.
            SaveButton.IsEnabled = false;
        }

        #endregion Constructors

        #region Event Handlers

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // ValidateProperties returns true when an error is present, so any failing box stops
            // the save before the manifest is changed.
            if (ValidateProperties())
                return;

            ManifestInfo manifestInfo = CommonUtilities.FetchManifest();
            manifestInfo.Id = IdBox.Text;
            manifestInfo.Name = NameBox.Text;
            manifestInfo.Version = VersionBox.Text;

            // Page_Loaded uses this attached manifest to tell an existing node from a new one.
            _updateNode.ObjPointer = manifestInfo;

            string xmlFilePath = CommonUtilities.GetXmlFilePath();
            // This drops the trailing separator: C:\mp\tool.xml gives C:\mp, so an Id of Foo
            // becomes C:\mp\Foo.xml.
            string folderPath = xmlFilePath.Substring(0, xmlFilePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
            string filePath = folderPath + System.IO.Path.DirectorySeparatorChar + CommonUtilities.FetchManifest().Id;
            // An Id that already contains .xml anywhere is used as it is, so the extension is not
            // added twice.
            if (!manifestInfo.Id.Contains(".xml"))
                filePath += ".xml";
            CommonUtilities.SetMpFilePath(filePath);

            _tabItem.Save();

            // Clearing the flag and disabling Save after the tab is saved leaves the form clean
            // until the next edit.
            CommonUtilities.UnsetSaveFlag();
            SaveButton.IsEnabled = false;
        }

        private bool ValidateProperties()
        {
            // The bindings use UpdateSourceTrigger=Explicit. Pushing each value here is what runs
            // the validation rules, so Validation.GetHasError reflects the current text.
            IdBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            NameBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            VersionBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            bool isValidationErrorPresent = (Validation.GetHasError(IdBox) || Validation.GetHasError(NameBox) || Validation.GetHasError(VersionBox));
            if (isValidationErrorPresent)
                MessageBox.Show(MPGenerationTool.Resources.FormResources.MissingField, MPGenerationTool.Resources.ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Error);
            return isValidationErrorPresent;
        }

        private void Text_Changed(object sender, TextChangedEventArgs e)
        {
            // Changes raised before the page loads, such as the bindings first filling the boxes,
            // are ignored, so opening the form does not mark it as edited.
            if (!IsLoaded)
                return;

            _tabItem.Edit();
            SaveButton.IsEnabled = true;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            string xmlFilePath = CommonUtilities.GetXmlFilePath();
            // The +1 keeps the trailing separator, so C:\mp\tool.xml shows C:\mp\; a path with no
            // separator shows an empty location.
            string folderPath = xmlFilePath.Substring(0, xmlFilePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
            MpLocation.Text = folderPath;

            // A node with no manifest yet is new, so the tab is marked as edited right away and
            // mapped to the node.
            if (_updateNode.ObjPointer == null)
            {
                _tabItem.Title = MPGenerationTool.Resources.FormResources.ManifestInfoTab;
                _tabItem.Edit();
                _tabItem.MapNodetoTab(_updateNode);
            }
            else if (_updateNode.ObjPointer != null && _formOpenedFirst)
            {
                _tabItem.Title = MPGenerationTool.Resources.FormResources.ManifestInfoTab;
                _formOpenedFirst = false;
            }
        }
        #endregion Event Handlers
    }
}
