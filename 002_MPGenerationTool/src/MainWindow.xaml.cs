/*
 * Builds the main window around shared state kept in Application.Current.Properties: the tab
 * control, OID tree, loaded MIB list, save tracker, current devices, devices being validated and
 * the project tree root. Every project command first passes through CanLeaveProject and then
 * rebuilds everything with SetProject, which mirrors the Devices model as a Node tree. Tree
 * commands read the device and component index of the selected node and open an edit page in a new
 * tab; Remove changes the model first and then the tree. The OID tree commands load MIB files,
 * replace the tree with search results, and feed the properties panel and clipboard.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using Lextm.SharpSnmpLib.Mib;
using Microsoft.Win32;
using MPGenerationTool.Resources;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: holds the project tree, the tabs, the OID tree, the
    /// search box and the properties panel, and runs the menu commands.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The property bag is keyed by plain strings, so a key misspelt elsewhere reads back
            // as null rather than failing to compile.
            Title = ToolResources.ToolName;
            Application.Current.Properties["tabControl"] = Tabs;
            Application.Current.Properties["mibTreeView"] = MibTree;
            Application.Current.Properties["mibFile"] = new List<string>();
            Application.Current.Properties["saveEnabler"] = new SaveEnabler();
            // No file path yet, so the project tree stays hidden and the Save, Generate and Edit
            // menus stay disabled.
            SetProject(new Devices(), null);

            // The welcome tab is added after SetProject because SetProject clears every tab.
            int tabIndex = CommonUtilities.AddNewTab();
            CommonUtilities.AddPagetoTab(new WelcomePage(tabIndex), tabIndex, null);
            CommonUtilities.LoadDefaultMibs();
        }

        #region Project

        /// <summary>
        /// Puts the project in place with its tree. Until a project file is chosen the tree is
        /// hidden and nothing can be edited, since the pages place the pack beside that file.
        /// </summary>
        private void SetProject(Devices devices, string filePath)
        {
            // Any page open for the old project is dropped along with its tab.
            Tabs.Items.Clear();
            Application.Current.Properties["devices"] = devices;
            // Both keys point at the same object; OpenProject later points newDevices at a
            // candidate file alone while it is validated.
            Application.Current.Properties["newDevices"] = devices;
            CommonUtilities.SetXmlFilePath(filePath);

            // An empty manifest leaves the root without an object, so its page opens as unsaved.
            var root = new Node(string.IsNullOrEmpty(devices.Manifest.Id) ? null : devices.Manifest, NodeType.Devices) { Name = ToolResources.Devices };
            foreach (Device device in devices.DeviceList)
            {
                // Each device node is labelled "Name (Type)", for example "Core1 (Switch)", the
                // same form the component page uses for components.
                Node deviceNode = CommonUtilities.CreateNewDeviceNode();
                deviceNode.Name = device.Name + " (" + device.DeviceInfo.Type + ")";
                deviceNode.ObjPointer = device;
                // Rules and monitors are placed under the fixed child slots of the node that
                // CreateNewDeviceNode and CreateNewComponent provide.
                AddRuleAndMonitorNodes(deviceNode, device.MonitoringInfo);
                foreach (Component component in device.Components)
                {
                    Node componentNode = CommonUtilities.CreateNewComponent();
                    componentNode.Name = component.Name + " (" + component.Type + ")";
                    componentNode.ObjPointer = component;
                    AddRuleAndMonitorNodes(componentNode, component.MonitoringInfo);
                    // Component nodes go under the device node's Components child, found by its
                    // fixed index, so the new device node must already have that child layout.
                    deviceNode.ChildList[CommonUtilities.ComponentsNodeIndex].ChildList.Add(componentNode);
                }
                root.ChildList.Add(deviceNode);
            }
            Application.Current.Properties["root"] = root;

            // The tree and the editing menus appear only once a project file path exists.
            bool isOpen = filePath != null;
            ProjectTree.ItemsSource = isOpen ? new[] { root } : null;
            SaveMenu.IsEnabled = SaveAsMenu.IsEnabled = GenerateMenu.IsEnabled = EditMenu.IsEnabled = isOpen;
        }

        private static void AddRuleAndMonitorNodes(Node node, Monitoring monitoring)
        {
            foreach (Rule rule in monitoring.Rules)
            {
                // PerfRule maps to PerformanceRule and TrapAlertRule to TrapAlertRule; every other
                // rule is treated as a trap event rule. All of them share the child at
                // PerformanceRulesInfoNodeIndex.
                NodeType type = rule is PerfRule ? NodeType.PerformanceRule : rule is TrapAlertRule ? NodeType.TrapAlertRule : NodeType.TrapEventRule;
                node.ChildList[CommonUtilities.PerformanceRulesInfoNodeIndex].ChildList.Add(new Node(rule, type) { Name = rule.Name });
            }
            foreach (UnitMonitor monitor in monitoring.Monitors)
            {
                node.ChildList[CommonUtilities.UnitMonitorsInfoNodeIndex].ChildList.Add(new Node(monitor, NodeType.UnitMonitor) { Name = monitor.Name });
            }
        }

        /// <summary>
        /// With unsaved changes, asks whether to save them first; false when the user cancels.
        /// </summary>
        private bool CanLeaveProject(string question)
        {
            // The prompt is skipped only when both checks return true.
            if (CommonUtilities.VerifyUnsavedTabs() && CommonUtilities.GetSaveFlagValue())
            {
                return true;
            }
            MessageBoxResult answer = MessageBox.Show(question, ToolResources.Note, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (answer == MessageBoxResult.Yes)
            {
                // Yes saves and leaves, No leaves without saving, Cancel stays. SaveProject writes
                // nothing when no path is set, so Yes then leaves without a file.
                SaveProject();
            }
            return answer != MessageBoxResult.Cancel;
        }

        /// <summary>
        /// The project file keeps its own extension, so the pack written beside it never replaces
        /// it.
        /// </summary>
        private static string AskProjectPath()
        {
            var dialog = new SaveFileDialog { Filter = CommonUtilities.ProjectExtensionFilter };
            if (dialog.ShowDialog() != true)
            {
                return null;
            }
            string fileName = dialog.FileName;
            // A chosen name such as "pack.xml" loses its extension and gains the project
            // extension; a name already ending in it is kept as is.
            return fileName.EndsWith(CommonUtilities.ProjectExtension) ? fileName : Path.ChangeExtension(fileName, null) + CommonUtilities.ProjectExtension;
        }

        private void SaveProject()
        {
            // Without a path nothing is written and the save flag is left as it was.
            if (CommonUtilities.GetXmlFilePath() == null)
            {
                return;
            }
            // StreamWriter replaces any existing file content.
            using (var writer = new StreamWriter(CommonUtilities.GetXmlFilePath()))
            {
                new XmlSerializer(typeof(Devices)).Serialize(writer, CommonUtilities.FetchDevices());
            }
            // Reached only after serialization succeeds, so an exception leaves the project marked
            // unsaved.
            CommonUtilities.SetSaveFlag();
        }

        private void NewProject_Click(object sender, RoutedEventArgs e)
        {
            string filePath;
            // The file dialog is shown only after the user agrees to leave the current project.
            if (!CanLeaveProject(ToolResources.UnsavedProjectMessage3) || (filePath = AskProjectPath()) == null)
            {
                return;
            }
            SetProject(new Devices(), filePath);
            // A new project starts unsaved and opens its manifest page.
            CommonUtilities.UnsetSaveFlag();
            CommonUtilities.NavigateToPage(CommonUtilities.FetchTreeViewRoot());
        }

        /// <summary>
        /// The file is read into newDevices, which Devices.Validate reads, and is put in place only
        /// when it is valid.
        /// </summary>
        private void OpenProject_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = CommonUtilities.ProjectExtensionFilter };
            // CanLeaveProject may already have saved the old project before this dialog appears.
            if (!CanLeaveProject(ToolResources.UnsavedProjectMessage3) || dialog.ShowDialog() != true)
            {
                return;
            }
            Devices devices = null;
            bool isValid;
            try
            {
                using (FileStream stream = File.OpenRead(dialog.FileName))
                {
                    devices = (Devices)new XmlSerializer(typeof(Devices)).Deserialize(stream);
                }
                // Set before Validate, since Validate reads this entry rather than taking the
                // object as an argument.
                Application.Current.Properties["newDevices"] = devices;
                isValid = devices.Validate();
            }
            catch
            {
                // A read, parse or validation exception counts as an invalid file; the open
                // project is left untouched.
                isValid = false;
            }
            if (!isValid)
            {
                // Points newDevices back at the current project so later validation does not see
                // the rejected file.
                Application.Current.Properties["newDevices"] = CommonUtilities.FetchDevices();
                MessageBox.Show(ToolResources.XMLParseError, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            SetProject(devices, dialog.FileName);
            // A project just loaded from disk matches its file, so it starts as saved.
            CommonUtilities.SetSaveFlag();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            SaveProject();
        }

        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            string filePath = AskProjectPath();
            if (filePath != null)
            {
                // The new path is kept even if the write that follows throws; cancelling the
                // dialog keeps the old path.
                CommonUtilities.SetXmlFilePath(filePath);
                SaveProject();
            }
        }

        /// <summary>
        /// Checks the project, saves it and runs the generator on the saved file.
        /// </summary>
        private void GenerateMP_Click(object sender, RoutedEventArgs e)
        {
            string error;
            // On a validation failure nothing is saved and the generator does not run.
            if (!XmlTreeValidator.Validate(out error))
            {
                MessageBox.Show(error, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Saved first so the generator reads the current tree from the project file.
            SaveProject();
            int exitCode;
            string result = CommonUtilities.ExecuteNetMonMpGenerator(out exitCode);
            // Exit code 0 is success; any other code shows the returned text as an error.
            if (exitCode == 0)
            {
                MessageBox.Show(FormResources.MPGenerateMessage + "\n" + result, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show(result, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled only when the user picks Cancel in the unsaved-changes prompt.
            e.Cancel = !CanLeaveProject(FormResources.FormSave);
        }

        #endregion

        #region Project tree

        /// <summary>
        /// Only the manifest, devices, components, rules and monitors have pages.
        /// </summary>
        private static void OpenPage(Node node)
        {
            // Grouping nodes such as Rules and Components have no page of their own, and a null
            // selection is ignored.
            if (node != null && node.Type != NodeType.Rules && node.Type != NodeType.ComponentsRule
                && node.Type != NodeType.Monitors && node.Type != NodeType.Components)
            {
                CommonUtilities.NavigateToPage(node);
            }
        }

        private void ProjectTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            OpenPage(e.NewValue as Node);
        }

        private void ProjectTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenPage(ProjectTree.SelectedItem as Node);
        }

        /// <summary>
        /// A right click selects the item under the mouse, so its context menu acts on it.
        /// </summary>
        private void ProjectTree_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked element to its containing TreeViewItem; clicks outside any
            // item select nothing.
            TreeViewItem item = CommonUtilities.VisualUpwardSearch(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// The device of the chosen node, and its component when the node lies in one (else -1).
        /// </summary>
        private bool FindSelectedIndexes(out int deviceIndex, out int componentIndex)
        {
            // -1 is the result for both indexes when nothing usable is selected; a componentIndex
            // of -1 after the lookup means the node lies directly under a device.
            deviceIndex = componentIndex = -1;
            var node = ProjectTree.SelectedItem as Node;
            // The root and an empty selection return false, so the add and remove commands do
            // nothing.
            if (node == null || node == CommonUtilities.FetchTreeViewRoot())
            {
                return false;
            }
            CommonUtilities.FindDeviceAndComponentIndex(node, out deviceIndex, out componentIndex);
            return true;
        }

        private void EditManifest_Click(object sender, RoutedEventArgs e)
        {
            CommonUtilities.NavigateToPage(CommonUtilities.FetchTreeViewRoot());
        }

        private void AddDevice_Click(object sender, RoutedEventArgs e)
        {
            int tabIndex = CommonUtilities.AddNewTab();
            // The menu item's Tag must hold a DeviceTypeEnum; any other Tag makes the cast throw.
            CommonUtilities.AddPagetoTab(new DevicePage(tabIndex, (DeviceTypeEnum)((MenuItem)sender).Tag), tabIndex, null);
        }

        private void AddComponent_Click(object sender, RoutedEventArgs e)
        {
            int deviceIndex, componentIndex;
            if (FindSelectedIndexes(out deviceIndex, out componentIndex))
            {
                int tabIndex = CommonUtilities.AddNewTab();
                // Opens in a new tab; the component is created in the device only when the page is
                // saved.
                CommonUtilities.AddPagetoTab(new ComponentInfoPage(deviceIndex, tabIndex, (ComponentTypeEnum)((MenuItem)sender).Tag), tabIndex, null);
            }
        }

        /// <summary>
        /// Performance rules and monitors go to the chosen device or component; trap rules always
        /// go to the device, the only place their pages store them.
        /// </summary>
        private void AddRuleOrMonitor_Click(object sender, RoutedEventArgs e)
        {
            int deviceIndex, componentIndex;
            if (!FindSelectedIndexes(out deviceIndex, out componentIndex))
            {
                return;
            }
            // The Tag holds the NodeType; any value other than the three checked below opens a
            // trap alert page.
            var type = (NodeType)((MenuItem)sender).Tag;
            int tabIndex = CommonUtilities.AddNewTab();
            Page page;
            if (type == NodeType.PerformanceRule)
            {
                page = new PerfRuleInfoPage(deviceIndex, componentIndex, tabIndex);
            }
            else if (type == NodeType.UnitMonitor)
            {
                page = new UnitMonitorInfoPage(deviceIndex, componentIndex, tabIndex);
            }
            else if (type == NodeType.TrapEventRule)
            {
                // -1 as component index ties the trap page to the device even when a component is
                // selected.
                page = new TrapEventInfoPage(deviceIndex, -1, tabIndex);
            }
            else
            {
                page = new TrapAlertInfoPage(deviceIndex, -1, tabIndex);
            }
            CommonUtilities.AddPagetoTab(page, tabIndex, null);
        }

        /// <summary>
        /// Removes the chosen device, component, rule or monitor from the project and the tree, and
        /// closes its tabs.
        /// </summary>
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            int deviceIndex, componentIndex;
            if (!FindSelectedIndexes(out deviceIndex, out componentIndex))
            {
                return;
            }
            var node = (Node)ProjectTree.SelectedItem;
            // The rule and monitor lists are taken from the component when the node lies in one,
            // else from the device.
            Monitoring monitoring = componentIndex == -1 ? CommonUtilities.FetchDevice(deviceIndex).MonitoringInfo
                : CommonUtilities.FetchComponent(deviceIndex, componentIndex).MonitoringInfo;
            switch (node.Type)
            {
                case NodeType.Device:
                    CommonUtilities.FetchDevices().RemoveDevice(node.ObjPointer as Device);
                    break;
                case NodeType.Component:
                    CommonUtilities.FetchDevice(deviceIndex).RemoveComponent(node.ObjPointer as Component);
                    break;
                case NodeType.PerformanceRule:
                case NodeType.TrapEventRule:
                case NodeType.TrapAlertRule:
                    monitoring.RemoveRule(node.ObjPointer as Rule);
                    break;
                case NodeType.UnitMonitor:
                    monitoring.RemoveMonitor(node.ObjPointer as UnitMonitor);
                    break;
                default:
                    // Grouping nodes reach this branch and leave both model and tree unchanged.
                    return;
            }
            // Tabs are closed before the node leaves the tree, then the parent is found by
            // searching from the root, and the project is marked unsaved.
            CommonUtilities.CloseTabs(node);
            CommonUtilities.FindParentNode(CommonUtilities.FetchTreeViewRoot(), node).ChildList.Remove(node);
            CommonUtilities.UnsetSaveFlag();
        }

        #endregion

        #region OID tree

        private void LoadMib_Click(object sender, RoutedEventArgs e)
        {
            // Load More MIBs takes several files at once.
            var dialog = new OpenFileDialog { Multiselect = ((MenuItem)sender).Tag != null };
            if (dialog.ShowDialog() == true)
            {
                CommonUtilities.GenerateMibTree(dialog.FileNames.ToList());
            }
        }

        private void ViewLoadedMibs_Click(object sender, RoutedEventArgs e)
        {
            new LoadedModules { Owner = this }.ShowDialog();
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            // Blank text and the placeholder text are ignored.
            if (string.IsNullOrWhiteSpace(SearchText.Text) || SearchText.Text == FormResources.DefaultSearchText)
            {
                return;
            }
            List<Definition> results = SearchMibTree.Instance.SearchString(SearchText.Text);
            if (results.Count == 0)
            {
                MessageBox.Show(FormResources.NoSearchResults, ToolResources.Note, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // The tree is replaced by the results only when there is at least one; each result
            // brings its whole subtree through MIBNode.
            MibTree.Items.Clear();
            foreach (Definition definition in results)
            {
                MibTree.Items.Add(new MIBNode(definition));
            }
        }

        /// <summary>
        /// Clearing the search shows the whole OID tree again.
        /// </summary>
        private void SearchClear_Click(object sender, RoutedEventArgs e)
        {
            MibTree.Items.Clear();
            // Called with an empty file list, so only the modules already loaded are shown.
            CommonUtilities.GenerateMibTree(new List<string>());
        }

        private void MibTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var mibNode = e.NewValue as MIBNode;
            // Any selection that is not a MIBNode clears the properties panel.
            PropertiesPanel.DataContext = mibNode == null ? null : new PropertiesInfo(mibNode.Definition);
        }

        private void CopyOid_Click(object sender, RoutedEventArgs e)
        {
            var mibNode = MibTree.SelectedItem as MIBNode;
            if (mibNode != null)
            {
                // Copies the definition's ID text, which the component page's OID box can take.
                Clipboard.SetText(mibNode.Definition.ID);
            }
        }

        #endregion
    }
}
