using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for ComponentInfoPage.xaml
    /// </summary>
    public partial class ComponentInfoPage : Page
    {
        /// <summary>
        /// Null while the form holds a component that has not been saved yet; the save handler uses
        /// this to choose between updating and inserting.
        /// </summary>
        private Node _updateNode;
        private int _deviceIndex;
        /// <summary>
        /// Set to -1 for a new component until the first save looks up its real position in the
        /// tree.
        /// </summary>
        private int _componentIndex;
        private readonly ClosableTabItem _tabItem;
        private readonly int _titleIndex;
        /// <summary>
        /// True only from the update constructor until the first load, so the load handler resets
        /// the saved state once and not on every later reload of the page.
        /// </summary>
        private bool _formOpenedFirst;

        /// <summary>
        /// Constructor for updating the component details.
        /// </summary>
        /// <param name="node">Node of the component.</param>
        /// <param name="deviceIndex">Device object index.</param>
        /// <param name="componentIndex">Component object index.</param>
        /// <param name="tabIndex">Index of the tab with this form in the tab inventory list.</param>
        public ComponentInfoPage(Node node, int deviceIndex, int componentIndex, int tabIndex)
        {
            InitializeComponent();
            _updateNode = node;
            _deviceIndex = deviceIndex;
            _componentIndex = componentIndex;
            _tabItem = CommonUtilities.FetchTab(tabIndex);
            // The form binds to a new Component built from the stored one, so typing changes the
            // stored data only through the save handler.
            var component = new Component(CommonUtilities.FetchComponent(deviceIndex, componentIndex));
            // Must run before DataContext is set, so the condition section is shown for a
            // component that already has an operator.
            SetConditionCheckBox(component);
            populateComboBoxes();
            DataContext = component;
            _formOpenedFirst = true;
        }

        /// <summary>
        ///  Checkbox is check flag the conditional section is loaded and operator and value details
        ///  is fetched from the componet.
        /// </summary>
        /// <param name="component">Component object with the details.</param>
        private void SetConditionCheckBox(Component component)
        {
            // Indexes the first discovery entry, so a stored component with an empty discovery
            // list throws here.
            if (!string.IsNullOrEmpty(component.ComponentDiscovery[0].OperatorValue))
            {
                ConditionCheckBox.IsChecked = true;
            }
        }

        /// <summary>
        /// Constructor used for adding new component to the management pack.
        /// </summary>
        /// <param name="componentType">Enum element with the type of component selected by the user.</param>
        /// <param name="deviceIndex">Index of the device in the device list.</param>
        /// <param name="tabIndex">Index of the tab with this for in the tab inventory list.</param>
        public ComponentInfoPage(int deviceIndex, int tabIndex, ComponentTypeEnum componentType)
        {
            InitializeComponent();
            _updateNode = null;
            _deviceIndex = deviceIndex;
            // -1 marks that no stored component exists yet.
            _componentIndex = -1;
            _tabItem = CommonUtilities.FetchTab(tabIndex);
            var component = new Component(componentType.ToString());
            // The bindings and the save handler read discovery entry 0, so a new component needs
            // one entry before DataContext is set.
            component.ComponentDiscovery.Add(new DiscoveryOid());
            populateComboBoxes();
            DataContext = component;
            // The counter value is kept only to build the default name "New <type> Component <n>"
            // when the page loads.
            _titleIndex = CommonUtilities.ReturnCounterNext();
        }

        /// <summary>
        /// Event handler when save button is clicked.
        /// </summary>
        /// <param name="sender">Object with the fired event.</param>
        /// <param name="e">Event Arguments after the event is fired.</param>
        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            // ValidateFields returns true when a field has an error, so true here stops the save.
            if (ValidateFields())
            {
                return;
            }
           
            Component component;
            // The tree label is the name followed by the type in brackets, for example "Fan1
            // (Custom)"; the node is found again later by this exact text.
            string componentTypeName = " (" + TypeBox.Text + ")";

            //If _updateNode is null then the selected component was newly added.
            if (_updateNode != null)
            {
                //The new name of the component in the form must not be equal to other devices and components.
                if (!(_updateNode.ObjPointer as Component).Name.Equals(NameBox.Text) &&
                    !CommonUtilities.VerifyDeviceorComponentName(NameBox.Text))
                {
                    // A changed name that matches any device or component name is rejected, while
                    // keeping the same name is allowed.
                    MessageBox.Show(MPGenerationTool.Resources.ToolResources.ComponentDuplicateMessage,
                                    MPGenerationTool.Resources.ToolResources.Note,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                    return;
                }
                
                //Fetching the component.
                component = CommonUtilities.FetchComponent(_deviceIndex, _componentIndex);
                // The node points at the stored component, not the form copy, so the tree and the
                // data model share one object.
                _updateNode.ObjPointer = component;
                _updateNode.Name = NameBox.Text + componentTypeName;                
            }
            else
            {
                //In form of new component, the new name of the component must not be equal to other devices and components.
                if (NameBox.Text.Length > 0 && !CommonUtilities.VerifyDeviceorComponentName(NameBox.Text))
                {
                    MessageBox.Show(MPGenerationTool.Resources.ToolResources.ComponentDuplicateMessage,
                                    MPGenerationTool.Resources.ToolResources.Note,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                    return;
                }
               
                component = new Component(TypeBox.Text);                
                var device = CommonUtilities.FetchDevices().GetDevice(_deviceIndex);
                // The component is added to the device before the tree insert, and before the
                // index lookup that needs it in place.
                device.Components.Add(component);

                //Inserting the new component as child nodes of device and components node in the tree.
                CommonUtilities.InsertinTreeView(_deviceIndex, -1, MPGenerationTool.Resources.ToolResources.Components, NameBox.Text + componentTypeName, component, _tabItem, NodeType.Component);               
                // The new node is found by its label, so the label has to be unique or another
                // node may be returned.
                _updateNode = CommonUtilities.FindNode(NameBox.Text + componentTypeName);
                // Fills the real device and component indexes; the OID mapping below depends on
                // them.
                CommonUtilities.FindDeviceAndComponentIndex(_updateNode, out _deviceIndex, out _componentIndex);
                AddComponentChildNodes();
                // From here on the tab belongs to the new node, so later saves take the update
                // branch.
                _tabItem.MapNodetoTab(_updateNode);
            }           

            component.Name = NameBox.Text;
            component.Type = TypeBox.Text;
            // The OID text is stored in the mapper under the device and component indexes, and the
            // component keeps only the returned key.
            component.ComponentDiscovery[0].OidName = OidMapper.InsertOidAndFetchGuid(_deviceIndex, _componentIndex, OidBox.Text);

            //If checkbox is check, the condition is saved in the component property
            //else the condition is reset to empty.
            if (ConditionCheckBox.IsChecked.Value)
            {
                component.ComponentDiscovery[0].OperatorValue = OperatorComboBox.Text;
                component.ComponentDiscovery[0].DataType = DataTypeCombobox.Text;
                component.ComponentDiscovery[0].Value = ValueBox.Text;
            }
            else
            {
                component.ComponentDiscovery[0].OperatorValue = string.Empty;
                component.ComponentDiscovery[0].DataType = string.Empty;
                component.ComponentDiscovery[0].Value = string.Empty;
            }           

            // Clears the shared unsaved flag only after the component has been stored.
            CommonUtilities.UnsetSaveFlag();
            _tabItem.TitleChanging(_updateNode.Name);
            _tabItem.Save();
            SaveButton.IsEnabled = false;
        }

        /// <summary>
        /// Component is expanded with child node for Rules and Monitors.
        /// </summary>
        private void AddComponentChildNodes()
        {
            // Adds the Rules and Unit Monitors child nodes once, for a newly inserted component
            // only.
            var node = _updateNode;
            var rule = new Node { Name = MPGenerationTool.Resources.ToolResources.Rules, Type = NodeType.ComponentsRule };            
            var monitor = new Node { Name = MPGenerationTool.Resources.ToolResources.UnitMonitors, Type = NodeType.Monitors };

             node.ChildList.Add(rule);
             node.ChildList.Add(monitor);
             node.SetIsSelected();
        }

        /// <summary>
        /// Event handled when the data context of the condition checkbox is changing.
        /// </summary>
        /// <param name="sender">Object with fired event.</param>
        /// <param name="e">Arguements for dependency property.</param>
        private void ContentChanging(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Events raised while the page is being built are ignored, so loading a form does not
            // mark the tab as edited.
            if (IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// If the required fields are not filled then the fields are highlighted.
        /// </summary>
        private bool ValidateFields() 
        {
            // Pushes each box value to its binding so the validation rules run on the current
            // text even if the box never lost focus.
            NameBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            OidBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            TypeBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            
            
            bool hasError = Validation.GetHasError(NameBox) || Validation.GetHasError(OidBox) || Validation.GetHasError(TypeBox);

            DataTypeCombobox.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            OperatorComboBox.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            ValueBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            // With the condition unchecked, only Name, OID and Type count, so errors in the hidden
            // condition fields do not block the save.
            if (ConditionCheckBox.IsChecked == false)
            {
                if (hasError)
                {
                    MessageBox.Show(MPGenerationTool.Resources.FormResources.MissingField, MPGenerationTool.Resources.ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                return hasError;
            }

            hasError = hasError || Validation.GetHasError(DataTypeCombobox) || Validation.GetHasError(OperatorComboBox) || Validation.GetHasError(ValueBox);
           
            if (hasError)
            {
                MessageBox.Show(MPGenerationTool.Resources.FormResources.MissingField, MPGenerationTool.Resources.ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return hasError; 
        }

        /// <summary>
        /// Event handler for change in text in the textboxes.
        /// </summary>
        /// <param name="sender">Object with fired event.</param>
        /// <param name="e">Arguements for the event of text changed events.</param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Event handler for selection change in the combo box.        
        /// </summary>
        /// <param name="sender">Object with fired event.</param>
        /// <param name="e">Arguements for the event of selection changed events.</param>
        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Event handler when checkbox is checked.
        /// </summary>
        private void Condition_Checked(object sender, RoutedEventArgs e)
        {
            ConditionalData.Visibility = Visibility.Visible;
        }

        /// <summary>
        ///  Event handler when checkbox is unchecked.
        /// </summary>
        private void Condition_UnChecked(object sender, RoutedEventArgs e)
        {
            ConditionalData.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Event handler for change in text of the value box.
        /// </summary>
        /// <param name="sender">Object with fired event.</param>
        /// <param name="e">Arguements for the event of text changed events.</param>
        private void TextChanging(object sender, TextChangedEventArgs e)
        {
            if (IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Event handler for load of the component form.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // For an existing component, runs only on the first load: shows the mapped OID text
            // and then marks the tab as saved.
            if (_updateNode != null && _formOpenedFirst)
            {
                _tabItem.Title = _updateNode.Name;
                // The component stores only a key for the OID; the text shown is fetched back from
                // the mapper, and an empty key skips the lookup.
                if (CommonUtilities.FetchComponent(_deviceIndex, _componentIndex).ComponentDiscovery[0].OidName.Length != 0)
                {
                    OidBox.Text = OidMapper.FetchOidValue(_deviceIndex, CommonUtilities.FetchComponent(_deviceIndex, _componentIndex).ComponentDiscovery[0].OidName);

                    if (OidBox.Text.Length > 0)
                    {
                        OidBlock.Text = CommonUtilities.FindPropertyName(OidBox.Text);
                    }
                }

                // Type can be edited for Custom components or for type names that are not values
                // of the enum.
                if (TypeBox.Text.Equals(ComponentTypeEnum.Custom.ToString()) || !Enum.IsDefined(typeof(ComponentTypeEnum), TypeBox.Text))
                {
                    TypeBox.IsReadOnly = false;
                    TypeBox.IsEnabled = true;
                }
                // Setting OidBox.Text above raised change events that marked the tab as edited;
                // this resets it to saved.
                _tabItem.Save();
                SaveButton.IsEnabled = false;
                _formOpenedFirst = false;
            }
            else if (_updateNode == null && string.IsNullOrEmpty(NameBox.Text))
            {
                NameBox.Text = MPGenerationTool.Resources.ToolResources.New + " " + TypeBox.Text + " " + MPGenerationTool.Resources.ToolResources.Component + " " + _titleIndex;
                if (TypeBox.Text.Equals(ComponentTypeEnum.Custom.ToString()) || !Enum.IsDefined(typeof(ComponentTypeEnum), TypeBox.Text))
                {
                    TypeBox.IsReadOnly = false;
                    TypeBox.IsEnabled = true;
                }
                _tabItem.Title = NameBox.Text;
                // A new component starts out unsaved so the user has to save it.
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Populate the combox box with enum mentioned.
        /// </summary>
        private void populateComboBoxes()
        {
            this.OperatorComboBox.ItemsSource = CommonUtilities.GetOperatorEnumList();
            this.DataTypeCombobox.ItemsSource = CommonUtilities.GetDataTypeEnumList();
        }

        /// <summary>
        /// Event Handler if value of OIDBox text is changed.
        /// </summary>
        /// <param name="sender">Object with fired event.</param>
        /// <param name="e">Arguements for text changed event.</param>
        private void OIDBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(IsLoaded)
            {
                _tabItem.Edit();
                // The label under the OID box follows the text on each edit.
                OidBlock.Text = CommonUtilities.FindPropertyName(OidBox.Text); 
                SaveButton.IsEnabled = true;
            }            
        }

        /// <summary>
        /// On check of the conditional check box, this event handler is fired.
        /// </summary>
        /// <param name="sender">Object with fired event.</param>
        /// <param name="e">Arguements for the fired event.</param>
        private void condition_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // The condition fields are enabled whether the box is checked or not; visibility alone
            // hides them.
            if (IsLoaded)
            {
                _tabItem.Edit();
            }
            DataTypeCombobox.IsEnabled = true;
            ValueBox.IsEnabled = true;
            OperatorComboBox.IsEnabled = true;
        }
    }
}
