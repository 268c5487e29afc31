/*
 * Edits one trap event rule in a tab: its name, description, event number and comma-separated
 * OIDs. It follows the same new and edit flow as the alert page. A new page binds an empty
 * TrapEventRule and, on its first save, adds the rule to the device and the tree. An edit page
 * binds a rule built from the node's stored rule and copies the form values back into that stored
 * rule when saved. Every change marks the tab as edited and enables Save until the next save.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for TrapEventInfoPage.xaml
    /// </summary>
    public partial class TrapEventInfoPage : Page
    {
        /// <summary>
        /// Null for an unsaved new rule. It is set to the tree node after the first successful
        /// save, so later saves update that node.
        /// </summary>
        private Node _updateNode;
        private readonly int _deviceIndex;
        private readonly int _componentIndex;
        private readonly ClosableTabItem _tabItem;
        /// <summary>
        /// Cleared by Rule_loaded after the first load of an edit page, so the title and
        /// event-number text are set only once.
        /// </summary>
        private bool _formOpenedFirst;
        private readonly int _titleIndex;

        public TrapEventInfoPage(int deviceIndex, int componentIndex, int tabIndex)
        {
            InitializeComponent();
            this.DataContext = new TrapEventRule();
            _updateNode = null;
            _deviceIndex = deviceIndex;
            // Trap rules are stored on the device, the only place the generator reads them, so a
            // new rule opened under a component goes to its device.
            _componentIndex = -1;
            _tabItem = CommonUtilities.FetchTab(tabIndex);
            _formOpenedFirst = true;
            // There is no PopulateComboBoxes call, because this form has no priority or severity
            // lists.
            _titleIndex = CommonUtilities.ReturnCounterNext();
        }

        public TrapEventInfoPage(Node node, int deviceIndex, int componentIndex, int tabIndex)
        {
            InitializeComponent();
            _updateNode = node;
            _deviceIndex = deviceIndex;
            _componentIndex = componentIndex;
            // The form edits this separate rule. The node's stored rule is changed only by
            // saveButton_Click.
            TrapEventRule trapEventRule = new TrapEventRule((node.ObjPointer as TrapEventRule).Name, (node.ObjPointer as TrapEventRule).Description, (node.ObjPointer as TrapEventRule).EventNumber, (node.ObjPointer as TrapEventRule).Oids);
            DataContext = trapEventRule;
            _tabItem = CommonUtilities.FetchTab(tabIndex);
            _formOpenedFirst = true;
            _tabItem.Title = (node.ObjPointer as TrapEventRule).Name;
            // Save starts disabled, and the IsLoaded checks in the change handlers keep the
            // initial binding from enabling it.
            SaveButton.IsEnabled = false;
        }

        /// <summary>
        /// Pushes name, event number and OIDs into the bound rule to run their validation. It
        /// returns true when any of them has an error, and the description is not checked.
        /// </summary>
        private bool ValidateFields()
        {
            NameBox.GetBindingExpression( TextBox.TextProperty ).UpdateSource();
            EventBox.GetBindingExpression( TextBox.TextProperty ).UpdateSource();
            OidBox.GetBindingExpression( TextBox.TextProperty ).UpdateSource();
            if ( Validation.GetHasError( NameBox ) || Validation.GetHasError( EventBox ) ||
                Validation.GetHasError( OidBox ) )
            {
                MessageBox.Show( MPGenerationTool.Resources.FormResources.MissingField, MPGenerationTool.Resources.ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Error );
                return true;
            }
            return false;
        }

        private void saveButton_Click( object sender, RoutedEventArgs e )
        {
            if(ValidateFields())
            {
                return;
            }

            // A null node means the rule has never been saved, so it is created. Otherwise the
            // stored rule is updated.
            if (_updateNode == null)
            {
                var rule = new TrapEventRule( NameBox.Text, DescriptionBox.Text, EventBox.Text, getOidList( OidBox.Text));
                // A new rule always has component index -1 (see the constructor), so it is stored
                // on the device.
                if (_componentIndex == -1)
                {
                    // A true result means the name is free. A taken name shows a message and
                    // returns, leaving the rule unsaved and the tab still marked as edited.
                    if ( CommonUtilities.VerifyRuleMonitorNameValidity( NameBox.Text ) )
                    {
                        CommonUtilities.FetchDevice( _deviceIndex ).MonitoringInfo.AddRule( rule );
                        CommonUtilities.InsertinTreeView( _deviceIndex, _componentIndex, MPGenerationTool.Resources.ToolResources.Rules, NameBox.Text, rule, _tabItem, NodeType.TrapEventRule );
                    }
                    else
                    {
                        MessageBox.Show(MPGenerationTool.Resources.ToolResources.RuleDuplicateCreateMessage, MPGenerationTool.Resources.ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }

                    // Finds the freshly inserted node by name and binds the tab and _updateNode to
                    // it, so a second Save updates it instead of adding a duplicate.
                    _tabItem.MapNodetoTab( CommonUtilities.FindNode( NameBox.Text ) );
                    _updateNode = CommonUtilities.FindNode( NameBox.Text );
                }
            }
            else
            {
                // The name passes if it is unchanged or not yet used. Otherwise NameBox reverts to
                // the stored name, while the event number, description and OIDs are still written.
                if ( (_updateNode.ObjPointer as TrapEventRule ).Name.Equals( NameBox.Text ) || CommonUtilities.VerifyRuleMonitorNameValidity( NameBox.Text ) )
                {
                    _updateNode.Name = NameBox.Text;
                    (_updateNode.ObjPointer as TrapEventRule).Name = NameBox.Text;
                }
                else
                {
                    NameBox.Text = (_updateNode.ObjPointer as TrapEventRule).Name;
                    MessageBox.Show(MPGenerationTool.Resources.ToolResources.RuleDuplicateUpdateMessage, MPGenerationTool.Resources.ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Information);
                }

                (_updateNode.ObjPointer as TrapEventRule).EventNumber = EventBox.Text;
                (_updateNode.ObjPointer as TrapEventRule).Description = DescriptionBox.Text;
                (_updateNode.ObjPointer as TrapEventRule).Oids = getOidList( OidBox.Text );
            }
            
            // Runs after both branches unless a duplicate name on creation returned earlier. It
            // updates the title, marks the tab saved and clears the global save flag.
            _tabItem.TitleChanging(NameBox.Text);
            _tabItem.Save();
            CommonUtilities.UnsetSaveFlag();
            SaveButton.IsEnabled = false;
        }

        /// <summary>
        /// Comma-separated input is trimmed per entry and empty entries are dropped; empty text
        /// gives an empty list.
        /// </summary>
        private List <string> getOidList(string oids)
        {
            var oidList = new List<string>();
            foreach(string oid in oids.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                oidList.Add(oid);
            return oidList;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        private void OidBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Besides marking the tab edited, it refreshes PropertyNameBlock with
        /// ValidateEventNumber's text for the typed number.
        /// </summary>
        private void EventBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(IsLoaded)
            {
                _tabItem.Edit();
                PropertyNameBlock.Text = CommonUtilities.ValidateEventNumber(EventBox.Text);
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// A new page with an empty name gets the numbered default title in both the tab and
        /// NameBox, and is marked edited. On the first load of an existing rule, the event-number
        /// text is shown only when the box is non-empty, because EventBox_TextChanged ignores the
        /// initial binding.
        /// </summary>
        private void Rule_loaded(object sender, RoutedEventArgs e)
        {
            if (_updateNode == null && string.IsNullOrEmpty(NameBox.Text))
            {
                _tabItem.Title = MPGenerationTool.Resources.FormResources.NewTrapEventRuleTitle + " " + _titleIndex;
                NameBox.Text = _tabItem.Title;
                _tabItem.Edit();
            }
            else if ( _updateNode != null && _formOpenedFirst)
            {
                if(EventBox.Text.Length > 0)
                {
                    PropertyNameBlock.Text = CommonUtilities.ValidateEventNumber( EventBox.Text );
                }
                _tabItem.Title = NameBox.Text;
                _formOpenedFirst = false;
            }
        }
    }
}
