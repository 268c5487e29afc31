namespace MPGenerationTool
{
    using System.Windows;
    using System.Windows.Controls;
    using Resources;

    /// <summary>
    /// Represent a performance rule data entry page.
    /// </summary>
    public partial class PerfRuleInfoPage : Page
    {
        /// <summary>
        /// Reference to the update mode Node of an existing monitor.
        /// </summary>
        private Node _updateNode;

        /// <summary>
        /// Device index for linking.
        /// </summary>
        private readonly int _deviceIndex;

        /// <summary>
        /// Component index for linking.
        /// </summary>
        private readonly int _componentIndex;

        /// <summary>
        /// Tab item that represents this page.
        /// </summary>
        private readonly ClosableTabItem _tabItem;

        /// <summary>
        /// Value to make sure some task would be done once when the form opens.
        /// </summary>
        private bool _formOpenedFirst;

        /// <summary>
        /// Index appended to the title of a new form.
        /// </summary>
        private readonly int _titleIndex;

        /// <summary>
        /// Constructor to initialize the page.
        /// </summary>
        /// <param name="deviceIndex">Device context.</param>
        /// <param name="componentIndex">Component context.</param>
        /// <param name="tabIndex">Tab index of the tab item the form is linked to.</param>
        public PerfRuleInfoPage(int deviceIndex, int componentIndex, int tabIndex)
        {
            InitializeComponent();
            // A new page binds to an empty rule; its name is filled in on load with a numbered
            // title.
            DataContext = new PerfRule();
            _updateNode = null;

            _deviceIndex = deviceIndex;
            _componentIndex = componentIndex;
            _tabItem = CommonUtilities.FetchTab(tabIndex);
            _formOpenedFirst = true;
            // The counter is taken once per new page, so each unsaved form gets a distinct title
            // number.
            _titleIndex = CommonUtilities.ReturnCounterNext();
        }

        /// <summary>
        /// Constructor to initialize the page for an existing node.
        /// </summary>
        /// <param name="node">Node based on which the page will be initialized.</param>
        /// <param name="deviceIndex">Device context.</param>
        /// <param name="componentIndex">Component context.</param>
        /// <param name="tabIndex">Tab index of the tab item the form is linked to.</param>
        public PerfRuleInfoPage(Node node, int deviceIndex, int componentIndex, int tabIndex)
        {
            InitializeComponent();
            _updateNode = node;
            _deviceIndex = deviceIndex;
            _componentIndex = componentIndex;

            // The stored Oid is a GUID key, so it is mapped back to its dotted value before being
            // shown in the OID box.
            PerfRule perfRule = new PerfRule((node.ObjPointer as PerfRule).Name, OidMapper.FetchOidValue(deviceIndex, (_updateNode.ObjPointer as PerfRule).Oid), (node.ObjPointer as PerfRule).Description);
            DataContext = perfRule;

            _tabItem = CommonUtilities.FetchTab(tabIndex);

            _formOpenedFirst = true;
            _tabItem.Title = (node.ObjPointer as PerfRule).Name;
            // Nothing has been edited yet, so saving stays off until a text change enables it.
            SaveButton.IsEnabled = false;
        }

        /// <summary>
        /// Validate the text fields.
        /// </summary>
        /// <returns>True if all fields are not filled properly, false otherwise.</returns>
        private bool ValidateFields()
        {
            // Pushing the text into the bound rule first makes the validation rules run on what
            // is currently typed.
            NameBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            OidBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            bool missingField = Validation.GetHasError(NameBox) || Validation.GetHasError(OidBox);

            if (missingField)
            {
                MessageBox.Show(FormResources.MissingField, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return missingField;
        }

        /// <summary>
        /// Event handler for when the save button is clicked.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            if (ValidateFields())
            {
                return;
            }

            // The typed OID is registered under the device and component and replaced by its GUID
            // key, which is what the rule stores. A new rule whose name is taken registers nothing,
            // as the name check below refuses it.
            string oid = _updateNode == null && !CommonUtilities.VerifyRuleMonitorNameValidity(NameBox.Text) ? null
                : OidMapper.InsertOidAndFetchGuid(_deviceIndex, _componentIndex, OidBox.Text);

            if (_updateNode == null)
            {
                PerfRule rule = new PerfRule(NameBox.Text, oid, DescriptionBox.Text);
                // A component index of -1 means the rule belongs to the device itself rather than
                // to a component.
                if (_componentIndex == -1)
                {
                    if (CommonUtilities.VerifyRuleMonitorNameValidity(NameBox.Text))
                    {
                        CommonUtilities.FetchDevice(_deviceIndex).MonitoringInfo.AddRule(rule);
                        CommonUtilities.InsertinTreeView(_deviceIndex, _componentIndex, ToolResources.Rules, NameBox.Text, rule, _tabItem, NodeType.PerformanceRule);
                    }
                    else
                    {
                        MessageBox.Show(ToolResources.RuleDuplicateCreateMessage, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                }
                else if (CommonUtilities.VerifyRuleMonitorNameValidity(NameBox.Text))
                {
                    CommonUtilities.FetchComponent(_deviceIndex, _componentIndex).MonitoringInfo.AddRule(rule);
                    CommonUtilities.InsertinTreeView(_deviceIndex, _componentIndex, ToolResources.Rules, NameBox.Text, rule, _tabItem, NodeType.PerformanceRule);
                }
                else
                {
                    MessageBox.Show(ToolResources.RuleDuplicateCreateMessage, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                // The node is looked up by name after insertion, so the name must be unique for
                // the tab to map to this rule.
                _tabItem.MapNodetoTab(CommonUtilities.FindNode(NameBox.Text));
                _updateNode = CommonUtilities.FindNode(NameBox.Text);
            }
            else
            {
                // Keeping the rule's own current name is allowed; only a different name has to
                // pass the uniqueness check.
                if ((_updateNode.ObjPointer as PerfRule).Name.Equals(NameBox.Text) || CommonUtilities.VerifyRuleMonitorNameValidity(NameBox.Text))
                {
                    _updateNode.Name = NameBox.Text;
                    (_updateNode.ObjPointer as PerfRule).Name = NameBox.Text;
                }
                else
                {
                    // A rejected rename puts the old name back, but the OID and description below
                    // are still saved.
                    NameBox.Text = (_updateNode.ObjPointer as PerfRule).Name;
                    MessageBox.Show(ToolResources.RuleDuplicateUpdateMessage, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Information);
                }

                (_updateNode.ObjPointer as PerfRule).Oid = oid;
                (_updateNode.ObjPointer as PerfRule).Description = DescriptionBox.Text;
            }

            // The tab title follows the saved name, which is the old one when a rename was
            // rejected.
            _tabItem.TitleChanging(NameBox.Text);
            _tabItem.Save();
            CommonUtilities.UnsetSaveFlag();
            SaveButton.IsEnabled = false;
        }

        /// <summary>
        /// Event handler for when the text field value is changed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged also fires while the bindings fill the boxes during load, so edits are
            // counted only once the page is loaded.
            if (IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Change the OID property name if the OID is changed. This is just to make
        /// sure the form matches the dynamic mapping.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OidBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (IsLoaded)
            {
                _tabItem.Edit();
                // The property label is recomputed on every OID keystroke so it always matches the
                // current text.
                PropertyNameBlock.Text = CommonUtilities.FindPropertyName(OidBox.Text);
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Event handler for post load event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void Rule_loaded(object sender, RoutedEventArgs e)
        {
            // Only a new, still unnamed form gets the default title, which also becomes its
            // initial name.
            if (_updateNode == null && string.IsNullOrEmpty(NameBox.Text))
            {
                _tabItem.Title = FormResources.NewPerfRuleTitle + " " + _titleIndex;
                NameBox.Text = _tabItem.Title;
                _tabItem.Edit();
            }
            else if (_updateNode != null && _formOpenedFirst)
            {
                // An empty OID box is skipped so no lookup is made for a blank value.
                if (OidBox.Text.Length > 0)
                {
                    PropertyNameBlock.Text = CommonUtilities.FindPropertyName(OidBox.Text);
                }

                _tabItem.Title = NameBox.Text;
                // Cleared so that reloading the page, such as when switching tabs, does not redo
                // this setup.
                _formOpenedFirst = false;
            }
        }
    }
}
