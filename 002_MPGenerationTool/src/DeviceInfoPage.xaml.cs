using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for DeviceInfoPage.xaml
    /// </summary>
    public partial class DevicePage : Page
    {
        private Node _updateNode;
        private int _deviceIndex;
        private readonly ClosableTabItem _tabItem;
        private readonly int _titleIndex;

        /// <summary>
        /// Constructor when the user selects an existing device from the treeview.
        /// </summary>
        /// <param name="node">Selected node for the existing device</param>
        /// <param name="deviceIndex">Index of the device in the device list</param>
        /// <param name="tabIndex">Inventory tab index</param>
        public DevicePage(Node node, int deviceIndex, int tabIndex)
        {
            InitializeComponent();
            // The form binds to a new Device built from the stored one, but the discovery,
            // monitoring and component objects are shared rather than copied, so edits to those
            // fields reach the stored device before save.
            var device = new Device(CommonUtilities.FetchDevice(deviceIndex));
            DataContext = device;
            _updateNode = node;
            _deviceIndex = deviceIndex;
            _tabItem = CommonUtilities.FetchTab(tabIndex);
            // The tab shows the node label and opens as saved, so an existing device does not look
            // edited.
            _tabItem.TitleChanging(_updateNode.Name);
            _tabItem.Save();
            SaveButton.IsEnabled = false;
        }

        /// <summary>
        /// Constructor when a new device is added into the management pack.
        /// </summary>
        /// <param name="tabIndex">Inventory tab index</param>
        /// <param name="type">Device type new device being added</param>
        public DevicePage(int tabIndex, DeviceTypeEnum type)
        {
            InitializeComponent();
            var device = new Device(type);
            DataContext = device;
            _updateNode = null;
            // -1 marks that no stored device exists until the first save.
            _deviceIndex = -1;
            _tabItem = CommonUtilities.FetchTab(tabIndex);
            _titleIndex = CommonUtilities.ReturnCounterNext();
        }

        /// <summary>
        /// Event handler when text is changed in any of the textbox in the form
        /// </summary>
        /// <param name="sender">Object on which event has triggered</param>
        /// <param name="e">Event arguments</param>
        private void Textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.IsLoaded)
            {
                _tabItem.Edit();
                SaveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Event handler when save button ic clicked in the form.
        /// </summary>
        /// <param name="sender">Object on which event has triggered</param>
        /// <param name="e">Event arguments</param>
        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            // ValidateFields returns true when a field is in error, so true stops the save.
            if (ValidateFields())
            {
                return;
            }
            
            
            // The tree label is the name followed by the type in brackets, for example "Core1
            // (Switch)".
            var deviceType = " (" + Typebox.Text + ")";
            Device device;
            //When the node is available this is update of existing device
            //Fetch the device for updating
            if (_updateNode != null)
            {
                // A changed name that matches any device or component name is rejected; keeping
                // the current name is allowed.
                if (!(_updateNode.ObjPointer as Device).Name.Equals(DeviceNameTxtBox.Text) &&
                    !CommonUtilities.VerifyDeviceorComponentName(DeviceNameTxtBox.Text))
                {
                    MessageBox.Show(MPGenerationTool.Resources.ToolResources.DeviceDuplicateMessage,
                            MPGenerationTool.Resources.ToolResources.Note,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                    return;
                }
                device = CommonUtilities.FetchDevice(_deviceIndex);
            }
            else
            {
                // An empty name skips the duplicate check; the required-field check already ran.
                if (DeviceNameTxtBox.Text.Length > 0 && !CommonUtilities.VerifyDeviceorComponentName(DeviceNameTxtBox.Text))
                {
                    MessageBox.Show(MPGenerationTool.Resources.ToolResources.DeviceDuplicateMessage,
                            MPGenerationTool.Resources.ToolResources.Note,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                    return;
                }
                device = new Device();
                _updateNode = CommonUtilities.CreateNewDeviceNode();
                CommonUtilities.FetchTreeViewRoot().ChildList.Add(_updateNode);
                CommonUtilities.FetchDevices().AddDevice(device);
                // The index is taken after the add so later saves update this same device.
                _deviceIndex = CommonUtilities.FetchDeviceList().IndexOf(device);
                // Mapping the tab to the node makes later saves take the update branch.
                _tabItem.MapNodetoTab(_updateNode);
            }

            device.Name = DeviceNameTxtBox.Text;
            device.DeviceInfo.PopulateDeviceInfo(SysObjIDbox.Text, Typebox.Text, Vendorbox.Text, Modelbox.Text);
            _updateNode.ObjPointer = device;
            _updateNode.Name = DeviceNameTxtBox.Text + deviceType;
            
            _tabItem.TitleChanging(_updateNode.Name);
            _tabItem.Save();
            CommonUtilities.UnsetSaveFlag();
            SaveButton.IsEnabled = false;
        }

        /// <summary>
        /// Validate the device information for missing required values.
        /// </summary>        
        private bool ValidateFields()
        {
            DeviceNameTxtBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            SysObjIDbox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            bool hasError = Validation.GetHasError(DeviceNameTxtBox) || Validation.GetHasError(SysObjIDbox);
            if (hasError)
            {
                MessageBox.Show(MPGenerationTool.Resources.FormResources.MissingField, MPGenerationTool.Resources.ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return hasError;
        }

        /// <summary>
        /// Event handler on tab load for the new device being added.
        /// </summary>
        /// <param name="sender">Object on which event has triggered</param>
        /// <param name="e">Event arguments</param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a new device with an empty name gets the default title and name, so reloading
            // keeps any typed name.
            if (_updateNode == null && string.IsNullOrEmpty(DeviceNameTxtBox.Text))
            {
                _tabItem.Title = MPGenerationTool.Resources.ToolResources.New + " " + Typebox.Text + " " + MPGenerationTool.Resources.ToolResources.Device + " " + _titleIndex;
                DeviceNameTxtBox.Text = MPGenerationTool.Resources.ToolResources.New + " " + Typebox.Text + " " + MPGenerationTool.Resources.ToolResources.Device + " " + _titleIndex;
                // A new device starts as unsaved.
                _tabItem.Edit();
            }
        }
    }
}
