/*
 * Edits one trap alert rule in a tab. The new-rule constructor binds an empty TrapAlertRule. The
 * edit constructor binds a rule built from the tree node's stored rule, and the stored rule
 * changes only when the user saves. Every field change marks the tab as edited and enables Save.
 * On save, the bindings are validated first. A new rule is then added to the device's monitoring
 * info and to the tree, and the tab is mapped to the new node. An existing rule instead has the
 * form values written back into it. Both paths finish by marking the tab saved and clearing the
 * global save flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for TrapAlertInfoPage.xaml
    /// </summary>
    public partial class TrapAlertInfoPage : Page
    {
        /// <summary>
        /// Null until the rule exists in the tree. The first successful save sets it to the new
        /// node, so every later save on the same page takes the update path.
        /// </summary>
        private Node _updateNode;
        private readonly int _deviceIndex;
        private readonly int _componentIndex;
        private readonly ClosableTabItem _tabItem;
        /// <summary>
        /// Lets Rule_loaded sync the tab title only on the first Loaded event of an edit page,
        /// since Loaded can fire again when the page is shown again.
        /// </summary>
        private bool _formOpenedFirst;
        /// <summary>
        /// Number appended to the default title of a new rule.
        /// </summary>
        private readonly int _titleIndex;

        public TrapAlertInfoPage(int deviceIndex, int componentIndex, int tabIndex)
        {
            InitializeComponent();
            this.DataContext = new TrapAlertRule();
            _updateNode = null;
            _deviceIndex = deviceIndex;
            // Trap rules are stored on the device, the only place the generator reads them, so a
            // new rule opened under a component goes to its device.
            _componentIndex = -1;
            _tabItem = CommonUtilities.FetchTab(tabIndex);
            _formOpenedFirst = true;
            PopulateComboBoxes();

            // Each new-rule page takes the next value from CommonUtilities.ReturnCounterNext, so
            // two open new-rule tabs get different default names.
            _titleIndex = CommonUtilities.ReturnCounterNext();


        }

        public TrapAlertInfoPage(Node node, int deviceIndex, int componentIndex, int tabIndex)
        {
            InitializeComponent();
            _updateNode = node;
            _deviceIndex = deviceIndex;
            _componentIndex = componentIndex;
            var storedRule = node.ObjPointer as TrapAlertRule;
            // Fields bind to a separate TrapAlertRule built from the stored values.
            // saveButton_Click copies the form text back into the stored rule field by field.
            var rule = new TrapAlertRule(storedRule.Name, storedRule.Description, storedRule.Alert,
                storedRule.EventNumber, storedRule.Priority, storedRule.Severity, storedRule.Oids);
            PopulateComboBoxes();
            DataContext = rule;
            _tabItem = CommonUtilities.FetchTab(tabIndex);
            _formOpenedFirst = true;
            _tabItem.Title = (node.ObjPointer as TrapAlertRule).Name;
            // Save starts disabled. Only the change handlers enable it, and only after the page is
            // loaded.
            SaveButton.IsEnabled = false;
        }

        /// <summary>
        /// For a new page with an empty name, the default title is also placed in NameBox, and Edit
        /// marks the tab unsaved right away. The empty-name check stops a repeat Loaded event from
        /// overwriting a name the user has typed.
        /// </summary>
        private void Rule_loaded(object sender, RoutedEventArgs e)
        {
            if (_updateNode == null && string.IsNullOrEmpty(NameBox.Text))
            {
                _tabItem.Title = MPGenerationTool.Resources.FormResources.NewTrapAlertRuleTitle + " " + _titleIndex;
                NameBox.Text = _tabItem.Title;
                _tabItem.Edit();
            }
            else if (_updateNode != null && _formOpenedFirst)
            {
                _tabItem.Title = NameBox.Text;
                _formOpenedFirst = false;
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The IsLoaded check keeps the text set by the initial binding from marking the tab
            // edited.
            if (IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        private void OidBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        private void EventNumber_Changing(object sender, TextChangedEventArgs e)
        {
            if (IsLoaded)
            {
                _tabItem.Edit();
                // PropertyNameBlock shows the text that ValidateEventNumber returns for the
                // current entry, refreshed on every change.
                PropertyNameBlock.Text = CommonUtilities.ValidateEventNumber(EventNumberBox.Text);
                SaveButton.IsEnabled = true;
            }
        }

        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Splits on commas, trims each entry and drops empty ones, so " 1.2.3, ,4.5 " gives
        /// ["1.2.3", "4.5"] and empty text gives an empty list.
        /// </summary>
        private List <string> getOidList(string oids)
        {
            var oidList = new List <string>();
            foreach(string oid in oids.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                oidList.Add(oid);
            }
            return oidList;
        }

        private void saveButton_Click( object sender, RoutedEventArgs e )
        {
            // ValidateFields returns true when a field has an error, so true stops the save here.
            if(ValidateFields())
            {
                return;
            }

            if (_updateNode == null)
            {
                var rule = new TrapAlertRule( NameBox.Text, TrapAlertDescriptionBox.Text, new Alert( AlertNameBox.Text, DescriptionBox.Text ), EventNumberBox.Text, PriorityCombobox.Text, SeverityComboBox.Text, getOidList( OidBox.Text ) );
                // A new rule always has component index -1 (see the constructor), so it is added
                // to the device in the model and tree here.
                if (_componentIndex == -1)
                {
                    // A true result means the name is free for use. A taken name shows a message
                    // and returns before the tab is marked saved, so the page stays a new, unsaved
                    // rule.
                    if ( CommonUtilities.VerifyRuleMonitorNameValidity( NameBox.Text ) )
                    {
                        CommonUtilities.FetchDevice(_deviceIndex).MonitoringInfo.AddRule(rule);
                        CommonUtilities.InsertinTreeView( _deviceIndex, _componentIndex, MPGenerationTool.Resources.ToolResources.Rules, NameBox.Text, rule, _tabItem, NodeType.TrapAlertRule);
                    }
                    else
                    {
                        MessageBox.Show(MPGenerationTool.Resources.ToolResources.RuleDuplicateCreateMessage, MPGenerationTool.Resources.ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }

                    // Looks up by name the node just inserted. Mapping the tab to that node and
                    // storing it in _updateNode makes the next save update it rather than add
                    // another rule.
                    _tabItem.MapNodetoTab( CommonUtilities.FindNode( NameBox.Text ) );
                    _updateNode = CommonUtilities.FindNode( NameBox.Text );
                }

            }
            else
            {
                // Keeping the current name, or choosing a free one, renames both the tree node and
                // the rule. A taken name is reverted in NameBox, but the remaining fields below
                // are still saved.
                if ((_updateNode.ObjPointer as TrapAlertRule).Name.Equals(NameBox.Text) || CommonUtilities.VerifyRuleMonitorNameValidity(NameBox.Text))
                {
                    _updateNode.Name = NameBox.Text;
                    (_updateNode.ObjPointer as TrapAlertRule).Name = NameBox.Text;
                }
                else
                {
                    NameBox.Text = (_updateNode.ObjPointer as TrapAlertRule).Name;
                    MessageBox.Show(MPGenerationTool.Resources.ToolResources.RuleDuplicateUpdateMessage, MPGenerationTool.Resources.ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                
                (_updateNode.ObjPointer as TrapAlertRule).Description = TrapAlertDescriptionBox.Text;
                (_updateNode.ObjPointer as TrapAlertRule).Alert.AlertName = AlertNameBox.Text;
                (_updateNode.ObjPointer as TrapAlertRule).Alert.AlertDescription = DescriptionBox.Text;
                (_updateNode.ObjPointer as TrapAlertRule).EventNumber = EventNumberBox.Text;
                (_updateNode.ObjPointer as TrapAlertRule).Priority = PriorityCombobox.Text;
                (_updateNode.ObjPointer as TrapAlertRule).Severity = SeverityComboBox.Text;
                (_updateNode.ObjPointer as TrapAlertRule).Oids = getOidList(OidBox.Text);
            }
            // Reached after any add or update that did not return early. The title follows the
            // final name, and Save stays disabled until the next edit.
            _tabItem.TitleChanging(NameBox.Text);
            _tabItem.Save();
            CommonUtilities.UnsetSaveFlag();
            SaveButton.IsEnabled = false;
        }

        private bool ValidateFields()
        {
            // UpdateSource pushes each field into the bound rule so that its validation runs and
            // Validation.GetHasError reflects the current text. The two description boxes are
            // neither pushed nor checked.
            NameBox.GetBindingExpression( TextBox.TextProperty ).UpdateSource();
            OidBox.GetBindingExpression( TextBox.TextProperty ).UpdateSource();
            EventNumberBox.GetBindingExpression( TextBox.TextProperty ).UpdateSource();
            PriorityCombobox.GetBindingExpression( ComboBox.TextProperty ).UpdateSource();
            SeverityComboBox.GetBindingExpression( ComboBox.TextProperty ).UpdateSource();
            AlertNameBox.GetBindingExpression( TextBox.TextProperty ).UpdateSource();
            if ( Validation.GetHasError( NameBox ) || Validation.GetHasError( OidBox ) ||
                Validation.GetHasError( EventNumberBox ) || Validation.GetHasError( PriorityCombobox ) ||
               Validation.GetHasError( SeverityComboBox ) || Validation.GetHasError( AlertNameBox ) )
            {
                MessageBox.Show( MPGenerationTool.Resources.FormResources.MissingField, MPGenerationTool.Resources.ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Error );
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both lists come from CommonUtilities. The edit constructor calls this before setting
        /// DataContext.
        /// </summary>
        private void PopulateComboBoxes()
        {
            PriorityCombobox.ItemsSource = CommonUtilities.GetPriorityList();
            SeverityComboBox.ItemsSource = CommonUtilities.GetSeverityList();
        }
    }
}
