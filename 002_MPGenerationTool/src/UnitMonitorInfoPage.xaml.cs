using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MPGenerationTool.Resources;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for UnitMonitorInfoPage.xaml
    /// </summary>
    public partial class UnitMonitorInfoPage : Page
    {

        #region Private Fields

        /// <summary>
        /// Contains the monitor to be updated if Edit option is selected. 
        /// This node is null if new monitor is to be added.
        /// </summary>
        private Node _updateNode;

        /// <summary>
        /// Contains the device index.
        /// </summary>
        private readonly int _deviceIndex;

        /// <summary>
        /// Contains the component index.
        /// </summary>
        private readonly int _componentIndex;
        
        /// <summary>
        /// Tab item corresponding to this form.
        /// </summary>
        private readonly ClosableTabItem _tabItem;
        
        /// <summary>
        /// The form fields will not be populated from the xml on opening a new form.
        /// </summary>
        private Boolean _newFormOpened;

        /// <summary>
        /// This variable stores the title of the form fetched using counter.
        /// </summary>
        private readonly int _titleIndex;

        #endregion 

        #region Constructor

        /// <summary>
        /// This constructor is invoked when a new rule is added.
        /// </summary>
        /// <param name="deviceIndex">Contains the device index.</param>
        /// <param name="componentIndex">Contains the component index.If it is -1 or greater than 0.</param>
        /// <param name="tabIndex">Tab Index.</param>
        public UnitMonitorInfoPage(int deviceIndex, int componentIndex, int tabIndex)
        {
            // A fresh monitor is bound so that every field starts empty and new input lands in
            // this object, never in the tree.
            InitializeComponent();
            UnitMonitor monitor = new UnitMonitor();
            
            // The third-expression controls bind to ThirdExpression.*, so it must exist even while
            // the third expression is disabled; otherwise those bindings have no source.
            monitor.ThirdExpression = new ThirdExpression();

            DataContext = monitor;

            // A negative component index means the monitor belongs to the device itself; zero or
            // more selects a component of that device.
            _deviceIndex = deviceIndex;
            _componentIndex = componentIndex;
            _tabItem = CommonUtilities.FetchTab(tabIndex);

            PopulateComboBoxes();
            _newFormOpened = true;
            // The counter value is kept so that Monitor_Loaded can build a default title such as
            // "<NewUnitMonitorTitle> 3" for the third form opened.
            _titleIndex = CommonUtilities.ReturnCounterNext();
        }
       
        /// <summary>
        /// When a Unit Monitor option is selected to view "Edit" is invoked.
        /// </summary>
        /// <param name="node">Node which contains the information of the monitor.</param>
        /// <param name="deviceIndex">Device Index.</param>
        /// <param name="componentIndex">Component Index. -1 if the monitor is in device else contain value of >= 0.</param>
        /// <param name="tabIndex">Tab Index.</param>
        public UnitMonitorInfoPage(Node node, int deviceIndex, int componentIndex, int tabIndex)
         {
            InitializeComponent();
            _updateNode = node;
            _componentIndex = componentIndex;
            _deviceIndex = deviceIndex;
            _tabItem = CommonUtilities.FetchTab(tabIndex);

            // This assumes the node holds a UnitMonitor; any other object makes the cast null and
            // this line throws.
            _tabItem.Title = (node.ObjPointer as UnitMonitor).Name;
            // The form edits a separate instance, so the node's monitor changes only when
            // saveButton_Click assigns the new values.
            UnitMonitor monitor = new UnitMonitor(node.ObjPointer as UnitMonitor);
            // Monitors saved without a third expression have none, but the bindings need an object
            // to resolve against.
            if (monitor.ThirdExpression == null)
            {
                monitor.ThirdExpression = new ThirdExpression();
            }
            // Stored OIDs are GUIDs. They must be turned back into OID text before DataContext is
            // set, so that the boxes show OIDs; saving converts them to GUIDs again.
            RemapGuidtoOid(monitor);
            PopulateComboBoxes();
            DataContext = monitor;
            // Monitor_Loaded uses this flag to fill the OID description blocks only once, on the
            // first load.
            _newFormOpened = true;

            // Freshly loaded content has no unsaved change, so Save stays off until a handler
            // reports an edit.
            SaveButton.IsEnabled = false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Remaps the GUID to OIDs .
        /// </summary>
        /// <param name="monitor"></param>
        private void RemapGuidtoOid(UnitMonitor monitor)
        {
            // OIDs are resolved against the device only, even when the monitor belongs to a
            // component.
            monitor.FirstExpression.Expression.Oid = OidMapper.FetchOidValue(_deviceIndex, monitor.FirstExpression.Expression.Oid);
            monitor.SecondExpression.Expression.Oid = OidMapper.FetchOidValue(_deviceIndex, monitor.SecondExpression.Expression.Oid);
            // A third expression counts as present only when its State is non-empty. Ticking the
            // box raises thirdEnableBox_Checked, which shows its section.
            if (monitor.ThirdExpression != null && monitor.ThirdExpression.State.Length > 0)
            {
                ThirdEnableBox.IsChecked = true;
                monitor.ThirdExpression.Expression.Oid = OidMapper.FetchOidValue(_deviceIndex, monitor.ThirdExpression.Expression.Oid);
            }
        }

        /// <summary>
        /// Validates the whole form.
        /// </summary>
        /// <returns></returns>
        private Boolean ValidateFields()
        {
            // Pushing every binding to its source forces validation on fields the user never
            // touched, so empty required fields also report errors.
            NameBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            StateComboBox.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            OperatorComboBox.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            ValueBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            DataTypeCombobox.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            OidBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            StateComboBox1.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            OperatorComboBox1.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            ValueBox1.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            DataTypeCombobox1.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            OidBox1.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            StateComboBox2.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            OperatorComboBox2.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            ValueBox2.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            DataTypeCombobox2.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            OidBox2.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            // The result is true when an error exists, which is the opposite of what the name
            // ValidateFields suggests; callers abort on true.
            Boolean hasError = Validation.GetHasError(NameBox) || Validation.GetHasError(StateComboBox) || 
                Validation.GetHasError(OperatorComboBox) || Validation.GetHasError(DataTypeCombobox) ||
                Validation.GetHasError(ValueBox) || Validation.GetHasError(OidBox) ||
                Validation.GetHasError(StateComboBox1) ||
                 Validation.GetHasError(OperatorComboBox1) || Validation.GetHasError(DataTypeCombobox1) ||
                 Validation.GetHasError(ValueBox1) || Validation.GetHasError(OidBox1) ;
            
            // Errors in the hidden third section are ignored unless that section is enabled.
            if (ThirdEnableBox.IsChecked == false)
            {
                if (hasError)
                {
                    MessageBox.Show(FormResources.MissingField, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Error);    
                }
               return hasError;
            }
            else //For third expression.
            {
                // Errors in the third-expression controls are checked only here, when that
                // expression is enabled.
                hasError = hasError ||
                    Validation.GetHasError(StateComboBox2) ||
                     Validation.GetHasError(OperatorComboBox2) || Validation.GetHasError(DataTypeCombobox2) ||
                     Validation.GetHasError(ValueBox2) || Validation.GetHasError(OidBox2);

                if(hasError)
                    MessageBox.Show(FormResources.MissingField, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Error);

                return hasError;
            }
        }

        /// <summary>
        /// Loads the combo boxes data sources.
        /// </summary>
        private void PopulateComboBoxes()
        {
            // Each combo box gets its own list from a separate call, so the three expressions
            // never share one ItemsSource instance.
            StateComboBox.ItemsSource = CommonUtilities.GetStateEnumList();
            OperatorComboBox.ItemsSource = CommonUtilities.GetOperatorEnumList();
            DataTypeCombobox.ItemsSource = CommonUtilities.GetDataTypeEnumList();

            StateComboBox1.ItemsSource = CommonUtilities.GetStateEnumList();
            OperatorComboBox1.ItemsSource = CommonUtilities.GetOperatorEnumList();
            DataTypeCombobox1.ItemsSource = CommonUtilities.GetDataTypeEnumList();

            StateComboBox2.ItemsSource = CommonUtilities.GetStateEnumList();
            OperatorComboBox2.ItemsSource = CommonUtilities.GetOperatorEnumList();
            DataTypeCombobox2.ItemsSource = CommonUtilities.GetDataTypeEnumList();
        }

        /// <summary>
        /// Expand the whole form. This is called during validation.
        /// </summary>
        private void ExpandForm()
        {
            // Validation errors are shown inside the expanders, so the form is opened fully before
            // validating; otherwise collapsed fields would hide the error markers.
            Firstexpander.IsExpanded = true;
            Expressionexpander.IsExpanded = true;
            Secondexpander.IsExpanded = true;
            Expressionexpander1.IsExpanded = true;
            // The third section is expanded only when enabled, so a disabled expression stays
            // hidden.
            if (ThirdEnableBox.IsChecked.Value)
            {
                Thirdexpander.IsExpanded = true;
                Expressionexpander2.IsExpanded = true;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Save button clicked event handler.
        /// </summary>    
        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            // Expanding must happen before ValidateFields, so the user sees the marked fields when
            // the missing-field message appears.
            ExpandForm();
            if (ValidateFields())
                return;

            //Ensuring the uniqueness of the name of a new monitor
            if (_updateNode == null && !CommonUtilities.VerifyRuleMonitorNameValidity(NameBox.Text))
            {
                // Nothing has been added to the device, its OIDs or the tree at this point, so
                // returning leaves the model unchanged.
                MessageBox.Show(ToolResources.UnitMonitorDuplicateCreateMessage, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Each OID is registered with the mapper and replaced by a GUID, which is what the
            // monitor stores.
            FirstExpression firstExpression = new FirstExpression(StateComboBox.Text, new Expression(OperatorComboBox.Text, ValueBox.Text,
                DataTypeCombobox.Text, OidMapper.InsertOidAndFetchGuid(_deviceIndex,_componentIndex,OidBox.Text)));

            SecondExpression secondExpression = new SecondExpression(StateComboBox1.Text, new Expression(OperatorComboBox1.Text, ValueBox1.Text,
             DataTypeCombobox1.Text, OidMapper.InsertOidAndFetchGuid(_deviceIndex,_componentIndex,OidBox1.Text)));

            UnitMonitor monitor;
            ThirdExpression thirdExpression;

            if (ThirdEnableBox.IsChecked.Value)
            {
                thirdExpression = new ThirdExpression(StateComboBox2.Text, new Expression(OperatorComboBox2.Text,
                    ValueBox2.Text, DataTypeCombobox2.Text, OidMapper.InsertOidAndFetchGuid(_deviceIndex, _componentIndex, OidBox2.Text)));

                monitor = new UnitMonitor(NameBox.Text, DescriptionBox.Text, firstExpression, 
                    secondExpression, thirdExpression);
            }
            else
                monitor = new UnitMonitor(NameBox.Text, DescriptionBox.Text, firstExpression,
                    secondExpression, null);

            // A null _updateNode means this form has not been saved yet, so the monitor is added
            // rather than updated.
            if (_updateNode == null)
            {
                // New entry to be added here.
                if (_componentIndex < 0)
                {
                    // Device-level monitor: componentIndex is negative.
                    CommonUtilities.FetchDevice(_deviceIndex).MonitoringInfo.AddMonitor(monitor);
                    CommonUtilities.InsertinTreeView(_deviceIndex, _componentIndex, ToolResources.UnitMonitors, NameBox.Text, monitor, _tabItem, NodeType.UnitMonitor);
                }
                else
                {
                    CommonUtilities.FetchComponent(_deviceIndex, _componentIndex).MonitoringInfo.AddMonitor(monitor);
                    CommonUtilities.InsertinTreeView(_deviceIndex, _componentIndex, ToolResources.UnitMonitors, NameBox.Text, monitor, _tabItem, NodeType.UnitMonitor);
                }

                // The new tree node is found by name, which relies on the name check above having
                // made it unique.
                _tabItem.MapNodetoTab(CommonUtilities.FindNode(NameBox.Text));
                // Keeping the node makes every later save from this tab take the update path
                // instead of adding a duplicate.
                _updateNode = CommonUtilities.FindNode(NameBox.Text);
            }
            else
            {
                //Only if the update is not overriding itself.
                if ((_updateNode.ObjPointer as UnitMonitor).Name.Equals(NameBox.Text) || CommonUtilities.VerifyRuleMonitorNameValidity(NameBox.Text))
                {
                    // A rename is allowed when the name is unchanged or not used by any other rule
                    // or monitor.
                    _updateNode.Name = NameBox.Text;
                    (_updateNode.ObjPointer as UnitMonitor).Name = NameBox.Text;
                }
                else
                {
                    // On a name clash only the name is reverted. The description and expressions
                    // below are still saved.
                    NameBox.Text = (_updateNode.ObjPointer as UnitMonitor).Name;
                    MessageBox.Show(ToolResources.UnitMonitorDuplicateUpdateMessage, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Information);
                }

                (_updateNode.ObjPointer as UnitMonitor).Description = DescriptionBox.Text;
                (_updateNode.ObjPointer as UnitMonitor).FirstExpression = firstExpression;
                (_updateNode.ObjPointer as UnitMonitor).SecondExpression = secondExpression;

                // The third expression is rebuilt from the controls here; when the box is
                // unchecked, any stored third expression is removed.
                if (ThirdEnableBox.IsChecked.Value)
                {
                    thirdExpression = new ThirdExpression(StateComboBox2.Text, new Expression(OperatorComboBox2.Text,
                    ValueBox2.Text, DataTypeCombobox2.Text, OidMapper.InsertOidAndFetchGuid(_deviceIndex, _componentIndex, OidBox2.Text)));

                    (_updateNode.ObjPointer as UnitMonitor).ThirdExpression = thirdExpression;
                }
                else
                {
                    (_updateNode.ObjPointer as UnitMonitor).ThirdExpression = null; 
                }
                
            }

            // These steps run for both the add and the update paths, so the tab title follows the
            // saved name.
            CommonUtilities.UnsetSaveFlag();
            _tabItem.TitleChanging(NameBox.Text);
            _tabItem.Save();

            // Save stays off until the next edit re-enables it.
            SaveButton.IsEnabled = false;
        }

        /// <summary>
        /// Enables the third box (optional).
        /// </summary>        
        private void thirdEnableBox_Checked(object sender, RoutedEventArgs e)
        {
            // The expanders are opened first so that the section appears fully expanded when it is
            // made visible.
            Thirdexpander.IsExpanded = true;
            Expressionexpander2.IsExpanded = true;
            Thirdexpander.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Disables the third box (optional).
        /// </summary>       
        private void thirdEnableBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the section's layout space; the values stay in the bound object but are
            // not saved while unchecked.
            Thirdexpander.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Data context changed event.
        /// OnLoad cause the save button to be highlighted.
        /// Delays the enabling of save button and creation of new tab.
        /// If not done, the save button and new tab wil be created as the form intializes all the controls on load.
        /// </summary>
        private void ContentChanging(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Without the IsLoaded guard, setting up the bindings during initialization would mark
            // the tab as edited and turn on Save.
            if (this.IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }
        
        /// <summary>
        /// Text Box content changed event.
        /// </summary>
        private void TextChanging(object sender, TextChangedEventArgs e)
        {
            // Delays the enabling of save button.
            if (this.IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true; 
            }      
        }

        /// <summary>
        /// OID Text Box Changed. This also sets the Oid Block.
        /// </summary>
        private void OidBox_Changing(object sender, TextChangedEventArgs e)
        {
            if (this.IsLoaded)
            {
                _tabItem.Edit();
                // The description block follows the OID as it is typed. Before load it is filled
                // by Monitor_Loaded instead.
                OidBlock.Text = CommonUtilities.FindPropertyName(OidBox.Text);
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// OID Box 1 Text Box Changed. This also sets the Oid Block.
        /// </summary>
        private void OidBox1_Changing(object sender, TextChangedEventArgs e)
        {
            if (this.IsLoaded)
            {
                _tabItem.Edit();
                OidBlock1.Text = CommonUtilities.FindPropertyName(OidBox1.Text);
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// OID Box 2 Text Box Changed. This also sets the Oid Block.
        /// </summary>
        private void OidBox2_Changing(object sender, TextChangedEventArgs e)
        {
            if (this.IsLoaded)
            {
                _tabItem.Edit();
                OidBlock2.Text = CommonUtilities.FindPropertyName(OidBox2.Text);
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Combo Box Selection has changed.
        /// </summary>
        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also fires while ItemsSource is being assigned in the constructor;
            // the IsLoaded guard ignores that.
            if (this.IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Called when the page is loaded,text fields are initialized.
        /// </summary>       
        private void Monitor_Loaded(object sender, RoutedEventArgs e)
         {
             // Loaded can fire again, for example when the tab is shown again. The blank-name test
             // stops the default name from overwriting a name the user typed.
             if (_updateNode == null && string.IsNullOrWhiteSpace(NameBox.Text))
             {
                 _tabItem.Title = FormResources.NewUnitMonitorTitle + " " + _titleIndex;
                 NameBox.Text = _tabItem.Title;

                 // A new form is unsaved by definition, so Save is enabled right away.
                 _tabItem.Edit();
                 SaveButton.IsEnabled = true;
             }
             else if (_updateNode != null && _newFormOpened)
             {
                 // The OID change handlers skip work before load, so the description blocks for an
                 // edited monitor are filled here once.
                 if (OidBox.Text.Length > 0)
                 {
                     OidBlock.Text = CommonUtilities.FindPropertyName(OidBox.Text);
                 }
                 if (OidBox1.Text.Length > 0)
                 {
                     OidBlock1.Text = CommonUtilities.FindPropertyName(OidBox1.Text);
                 }
                 if (OidBox2.Text.Length > 0)
                 {
                     OidBlock2.Text = CommonUtilities.FindPropertyName(OidBox2.Text);
                 }
                 // Clearing the flag stops later Loaded events from recomputing the blocks.
                 _newFormOpened = false;
             }
        } 
        #endregion       

    }
}
