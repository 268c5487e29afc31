/*
 * Static helpers shared by the tool's pages: they walk the project tree of Node objects, open or
 * reuse tabs for nodes, check OID and event-number text, run the external MP generator and build
 * the MIB browser tree. Shared state sits in Application.Current.Properties under string keys such
 * as "root", "devices", "tabControl", "mibFile" and "saveEnabler", which must be set before these
 * helpers run. The tree has a fixed shape: the root's children are devices, each device has Rules,
 * Unit Monitors and Components children at indexes 0, 1 and 2, and each component has Rules and
 * Unit Monitors. Device and component indexes found in that tree are passed to pages and to
 * FetchDevice and FetchComponent to reach the matching model objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using Lextm.SharpSnmpLib.Mib;
using MPGenerationTool.Resources;

namespace MPGenerationTool
{
    public static class CommonUtilities
    {
        /// <summary>
        /// Appended to tab titles to mark unsaved edits; the close check and VerifyUnsavedTabs look
        /// for it as the last character.
        /// </summary>
        public const string Asterix = "*";
        public const string ProjectExtension = ".proj.xml";
        public const string MPFileExtension = ".xml";
        public const string ProjectExtensionFilter = "xml files (.xml)|*.xml";

        public const string NetMonMpGeneratorExePath = @".\NetMonMPGenerator.exe";

        /// <summary>
        /// Child positions under a device node, matching the order CreateNewDeviceNode adds them.
        /// </summary>
        public const int PerformanceRulesInfoNodeIndex = 0;
        public const int UnitMonitorsInfoNodeIndex = 1;
        public const int ComponentsNodeIndex = 2;
        /// <summary>
        /// With componentIndex -1 the search starts at the device node; otherwise it starts at that
        /// component under the device's Components child. For example, deviceIndex 0 and
        /// componentIndex 2 start at root child 0, then its child 2 (Components), then that node's
        /// child 2. If no node named keyValue is found, nothing is added and no error is raised.
        /// </summary>
        public static void InsertinTreeView(int deviceIndex, int componentIndex, string keyValue,string childValue, object obj, ClosableTabItem tabItem, NodeType type)
        {
            Node deviceNode;
            if (componentIndex == -1)
                deviceNode = ((Node)Application.Current.Properties["root"]).ChildList.ElementAt(deviceIndex);
            else
                deviceNode = ((Node)Application.Current.Properties["root"]).ChildList.ElementAt(deviceIndex).ChildList.ElementAt(ComponentsNodeIndex).ChildList.ElementAt(componentIndex);

            InsertNode(deviceNode, keyValue, childValue, obj, tabItem, type);
        }

        private static bool InsertNode(Node root, string keyValue,string childValue, object obj, ClosableTabItem tabItem, NodeType type)
        {
            // Depth-first: the current node is tested, then each child subtree in turn, stopping
            // at the first insert, so with duplicate names only the earliest match in pre-order
            // gets the child.
            while (root != null)
            {
                if (root.Name.Equals(keyValue))
                {
                    Node newNode = new Node { Name = childValue, ObjPointer = obj, TabItem = tabItem, Type = type };
                    newNode.SetIsSelected();
                    root.ChildList.Add(newNode);
                    return true;
                }

                if (root.ChildList.Count > 0)
                {
                    foreach (Node treenode in root.ChildList)
                    {
                        bool isInsertSuccess = InsertNode(treenode, keyValue, childValue, obj, tabItem, type);
                        if (isInsertSuccess)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }

        public static Node FindNode(string nodeName)
        {
            return SearchSubTree(FetchTreeViewRoot(), nodeName); 
        }

        /// <summary>
        /// Pre-order search by Name that returns the first match or null.
        /// </summary>
        private static Node SearchSubTree(Node node, string nodeName)
        {
            if (node.Name.Equals(nodeName))
            {
                return node;
            }

            foreach (Node child in node.ChildList)
            {
                Node foundNode = SearchSubTree(child, nodeName);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }

            return null; 
        }

        // Find Parent of node in treeview
        public static Node FindParentNode(Node currentNode, Node childNode)
        {
            if (currentNode.ChildList.Contains(childNode))
            {
                return currentNode;
            }

            foreach (Node node in currentNode.ChildList)
            {
                Node foundNode = FindParentNode(node, childNode);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }

            return null;
        }

        // Function to find deviceIndex and componenentIndex for corresponding node
        public static void FindDeviceAndComponentIndex(Node node, out int deviceIndex, out int componentIndex)
        {
            deviceIndex = 0;
            componentIndex = -1; //Not a component
            Node root = Application.Current.Properties["root"] as Node;

            // For all devices, perform search
            for (int deviceCount = 0; deviceCount < root.ChildList.Count; deviceCount++)
            {
                deviceIndex = deviceCount;
                Node tempDeviceNode = root.ChildList.ElementAt(deviceCount);
                // Selected is a device or device rule/monitor
                if (SelectedNonComponentNode(tempDeviceNode, node))
                {
                    componentIndex = -1;
                    break;
                }

                // For selected node in components
                if (FindSelectedComponent(tempDeviceNode.ChildList.ElementAt(ComponentsNodeIndex), node, out componentIndex))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Only indexes 0 and 1 (Rules and Unit Monitors) are searched; Components is left to
        /// FindSelectedComponent so a component's rule gets a component index.
        /// </summary>
        private static bool SelectedNonComponentNode(Node deviceNode, Node node)
        {

            if (deviceNode.Equals(node))
                return true;

            for (int nodeIndex = PerformanceRulesInfoNodeIndex; nodeIndex < ComponentsNodeIndex; nodeIndex++)
            {
                if (SearchSubTree(deviceNode.ChildList.ElementAt(nodeIndex), node))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool FindSelectedComponent(Node componentsNode, Node node, out int componentIndex)
        {
            if (componentsNode.Equals(node))
            {
                componentIndex = -1; 
                return true;
            } 

            for (int componentIndexCount = 0; componentIndexCount < componentsNode.ChildList.Count; componentIndexCount++)
            {
                if (SearchSubTree(componentsNode.ChildList.ElementAt(componentIndexCount), node))
                {
                    componentIndex = componentIndexCount;
                    return true;
                }
            }

            componentIndex = -1;
            return false;
        }

        // Check whether node is present in current sub-tree
        private static bool SearchSubTree(Node root, Node node)
        {
            // A null root gives false instead of being dereferenced.
            if (root != null)
            {
                if (root.Equals(node))
                    return true;

                foreach (Node treeNode in root.ChildList)
                {
                    if (SearchSubTree(treeNode, node))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rule and monitor nodes with an ObjPointer open an edit page bound to the node. Without
        /// one they open a blank creation page, and the tab stays unmapped. Device and Component
        /// nodes get their own pages, and every other type, including the folder nodes, gets
        /// DevicesInfo.
        /// </summary>
        public static void NavigateToPage(Node node)
        {
            int deviceIndex, componentIndex;
            FindDeviceAndComponentIndex(node, out deviceIndex, out componentIndex);
            // The tab is made before the page so its index can go to the page constructor;
            // AddPagetoTab removes it again if the node already has a tab.
            int tabIndex = AddNewTab();

            //Edit existing Rule/Monitor
            if (node.Type.Equals(NodeType.PerformanceRule) && node.ObjPointer != null)
            {
                AddPagetoTab(new PerfRuleInfoPage(node, deviceIndex, componentIndex, tabIndex), tabIndex, node);
            }
            else if (node.Type.Equals(NodeType.TrapEventRule) && node.ObjPointer != null)
            {
                AddPagetoTab(new TrapEventInfoPage(node, deviceIndex, componentIndex, tabIndex), tabIndex, node);
            }
            else if (node.Type.Equals(NodeType.TrapAlertRule) && node.ObjPointer != null)
            {
                AddPagetoTab(new TrapAlertInfoPage(node, deviceIndex, componentIndex, tabIndex), tabIndex, node);
            }
            else if (node.Type.Equals(NodeType.UnitMonitor) && node.ObjPointer != null)
            {
                AddPagetoTab(new UnitMonitorInfoPage(node, deviceIndex, componentIndex, tabIndex), tabIndex, node);
            }

            //Create new Rule/Monitor
            else if (node.Type.Equals(NodeType.PerformanceRule))
            {
                // Passing null means a creation tab is never linked to a node and never treated as
                // a duplicate.
                AddPagetoTab(new PerfRuleInfoPage(deviceIndex, componentIndex, tabIndex), tabIndex, null);
            }
            else if (node.Type.Equals(NodeType.TrapEventRule))
            {
                AddPagetoTab(new TrapEventInfoPage(deviceIndex, componentIndex, tabIndex), tabIndex, null);
            }
            else if (node.Type.Equals(NodeType.TrapAlertRule))
            {
                AddPagetoTab(new TrapAlertInfoPage(deviceIndex, componentIndex, tabIndex), tabIndex, null);
            }
            else if (node.Type.Equals(NodeType.UnitMonitor))
            {
                AddPagetoTab(new UnitMonitorInfoPage(deviceIndex, componentIndex, tabIndex), tabIndex, null);
            }

            //Device and Component
            else if (node.Type.Equals(NodeType.Device))
            {
                AddPagetoTab(new DevicePage(node, deviceIndex, tabIndex), tabIndex, node);
            }
            else if (node.Type.Equals(NodeType.Component))
            {
                AddPagetoTab(new ComponentInfoPage(node, deviceIndex, componentIndex, tabIndex), tabIndex, node);
            }
            else
            {
                //Devices node and all other nodes
                AddPagetoTab(new DevicesInfo(node, tabIndex), tabIndex, node);
            }
        }

        //Application.Current.Properties dependencies
        public static Component FetchComponent(int deviceIndex, int componentIndex)
        {
            return FetchDevice(deviceIndex).GetComponent(componentIndex);
        }

        /// <summary>
        /// These accessors cast Properties entries with as, so a missing entry or one of another
        /// type gives null, and chained member access then throws NullReferenceException.
        /// </summary>
        public static Device FetchDevice(int deviceIndex)
        {
            return (Application.Current.Properties["devices"] as Devices).GetDevice(deviceIndex);
        }

        /// <summary>
        /// Same as FetchDevice but reads the "newDevices" entry.
        /// </summary>
        public static Device FetchDeviceForValidationonOpen(int deviceIndex)
        {
            return (Application.Current.Properties["newDevices"] as Devices).GetDevice(deviceIndex);
        }

        public static ManifestInfo FetchManifest()
        {
            return (Application.Current.Properties["devices"] as Devices).Manifest;
        }

        public static void SetSaveFlag()
        {
            (Application.Current.Properties["saveEnabler"] as SaveEnabler).SaveSet();
        }

        public static void UnsetSaveFlag()
        {
            (Application.Current.Properties["saveEnabler"] as SaveEnabler).SaveUnset();
        }

        public static bool GetSaveFlagValue()
        {
            return (Application.Current.Properties["saveEnabler"] as SaveEnabler).SaveStatus;
        }

        public static List<string> FetchMibfileList()
        {
            return Application.Current.Properties["mibFile"] as List<string>;
        }

        public static List<Device> FetchDeviceList()
        {
            return (Application.Current.Properties["devices"] as Devices).DeviceList;
        }

        public static Devices FetchDevices() 
        {
            return Application.Current.Properties["devices"] as Devices;
        }

        public static void SetXmlFilePath(string filepath)
        {
            Application.Current.Properties["xmlFilePath"] = filepath;
        }

        public static void SetMpFilePath(string filePath)
        {
            Application.Current.Properties["mpFilePath"] = filePath;
        }

        public static string GetXmlFilePath()
        {
            return Application.Current.Properties["xmlFilePath"] as string;
        }

        public static string GetMpFilePath()
        {
            return Application.Current.Properties["mpFilePath"] as string;
        }

        public static Node FetchTreeViewRoot()
        {
            return Application.Current.Properties["root"] as Node;
        }

        /// <summary>
        /// Shared by all callers and never reset: the first call returns 1, then 2, 3 and so on.
        /// </summary>
        private static int _titleCounter = 1;
        public static int ReturnCounterNext()
        {
            return _titleCounter++;
        }

        /// <summary>
        /// The returned position in Items is what FetchTab later uses to find this tab.
        /// </summary>
        public static int AddNewTab()
        {
            TabControl tabControl = Application.Current.Properties["tabControl"] as TabControl;
            ClosableTabItem tabItem = new ClosableTabItem();
            tabControl.Items.Add(tabItem);
            tabItem.Style = Application.Current.FindResource("TabItemStyle") as Style;
            return tabControl.Items.IndexOf(tabItem);
        }

        /// <summary>
        /// Each node keeps at most one tab. If the node is already mapped, the tab at tabIndex is
        /// removed, the existing tab is selected and the page is dropped. Otherwise the page goes
        /// into a Frame as the tab's content, the tab is linked to the node if one is given, and it
        /// is selected.
        /// </summary>
        public static void AddPagetoTab(Page page, int tabIndex, Node node)
        {
            if (node != null && node.TabItem != null)
            {
                ((TabControl)(FetchTab(tabIndex).Parent)).Items.Remove(FetchTab(tabIndex));
                node.TabItem.IsSelected = true;
            }
            else
            {
                ClosableTabItem tabToBeAdded = FetchTab(tabIndex);
                if (node != null) tabToBeAdded.MapNodetoTab(node);
                Frame frame = new Frame();
                frame.Content = page;
                tabToBeAdded.Content = frame;
                tabToBeAdded.IsSelected = true;
            }
        }

        /// <summary>
        /// Gives null when the item at tabIndex is not a ClosableTabItem.
        /// </summary>
        public static ClosableTabItem FetchTab(int tabIndex)
        {
            return (Application.Current.Properties["tabControl"] as TabControl).Items[tabIndex] as ClosableTabItem;
        }

        public static bool VerifyRuleMonitorNameValidity(string name)
        {
            return (Application.Current.Properties["devices"] as Devices).VerifyRuleorMonitorNameValidity(name);
        }

        public static bool VerifyDeviceorComponentName(string name)
        {
            return FetchDevices().VerifyDeviceorComponentName(name);
        }

        /// <summary>
        /// Each of these enum helpers builds a new list of member names, so callers may change it
        /// without side effects.
        /// </summary>
        public static List<string> GetStateEnumList()
        {
            return typeof(StateEnum).GetEnumNames().ToList();
        }

        public static List<string> GetDataTypeEnumList()
        {
            return typeof(DataTypeEnum).GetEnumNames().ToList();
        }

        public static List<string> GetOperatorEnumList()
        {
            return typeof(OperatorEnum).GetEnumNames().ToList();
        }

        public static List<string> GetPriorityList()
        {
            return typeof(PriorityEnum).GetEnumNames().ToList();
        }

        public static List<string> GetSeverityList()
        {
            return typeof(SeverityEnum).GetEnumNames().ToList();
        }
        
        /// <summary>
        /// Pre-order: closes this node's tab, then recurses into every child, so a subtree's tabs
        /// all close and each TabItem link is cleared.
        /// </summary>
        public static void CloseTabs(Node node)
        {
            if (node.TabItem != null)
            {
                node.TabItem.CloseTab();
            }

            foreach (Node child in node.ChildList)
            {
                CloseTabs(child);
            }
        }
 
        public static string FindPropertyName(string oidVal)
        {
            string propertyName;
            try
            {
                List<uint> oidIntList = new List<uint>();

                string[] oidValues = oidVal.Split(new char[] { '.' });
                foreach (string oidValue in oidValues)
                {
                    if (oidValue.Where(x => char.IsDigit(x)).Count() != oidValue.ToCharArray().Count())
                    {
                        propertyName = ToolResources.InvalidOIDText1;
                        return propertyName;
                    }

                    if (!String.IsNullOrEmpty(oidValue))
                    {
                        try
                        {
                            oidIntList.Add(Convert.ToUInt32(oidValue));
                        }
                        catch
                        {
                            propertyName = ToolResources.InvalidOIDText2;
                            return propertyName;
                        }
                    }
                }

                if (oidIntList.Count > 0)
                {
                    SearchResult titleResult = DefaultObjectRegistry.Instance.Tree.Search(oidIntList.ToArray());
                    propertyName = ToolResources.PropertyNameReMapPrefixMessage + titleResult.Text;
                }
                else
                {
                    propertyName = ToolResources.InvalidOIDText4;
                }
            }
            catch
            {
                propertyName = ToolResources.InvalidOIDText4;
            }
            return propertyName;
        }

        /// <summary>
        /// Returns string.Empty when every comma-separated OID has only digits and dots, otherwise
        /// a message. Parts are neither trimmed nor range-checked, so "1.3,1.4" passes but "1.3,
        /// 1.4" fails on the space.
        /// </summary>
        public static string ValidateMultipleOid(string oidVals)
        {
            try
            {
                string[] multinodesValues = oidVals.Split(new char[] { ',' });

                foreach (string oidVal in multinodesValues)
                {
                    string[] oidValues = oidVal.Split(new char[] { '.' });
                    foreach (string oidValue in oidValues)
                    {
                        if (oidValue.Where(x => char.IsDigit(x)).Count() != oidValue.ToCharArray().Count())
                        {
                            return ToolResources.InvalidOIDText1;
                        }
                    }
                }

                return string.Empty;
            }
            catch
            {
                return ToolResources.InvalidOIDText4;
            }
        }

        /// <summary>
        /// Non-digit characters are reported before emptiness; "42" gives string.Empty and "4a"
        /// gives InvalidEventNumberText1.
        /// </summary>
        public static string ValidateEventNumber(string eventNumber)
        {
            if (eventNumber.Where(x => char.IsDigit(x)).Count() != eventNumber.ToCharArray().Count())
            {
                return ToolResources.InvalidEventNumberText1;
            }

            if (string.IsNullOrEmpty(eventNumber))
            {
                return ToolResources.InvalidEventNumberText2;
            }

            return string.Empty;
        }

        /// <summary>
        /// Same part rules as FindPropertyName, but the whole string is trimmed first and a flag is
        /// returned; at least one numeric part is needed. For example, " 1.3.6 " and "1..3" are
        /// true, while "" and "1.a" are false.
        /// </summary>
        public static bool ValidateOid(string oidVal)
        {
            try
            {
                List<uint> oidIntList = new List<uint>();

                string[] oidValues = oidVal.Trim().Split(new char[] { '.' });
                foreach (string oidValue in oidValues)
                {
                    if (oidValue.Where(x => char.IsDigit(x)).Count() != oidValue.ToCharArray().Count())
                    {
                        return false;
                    }

                    if (!String.IsNullOrEmpty(oidValue))
                    {
                        try
                        {
                            oidIntList.Add(Convert.ToUInt32(oidValue));
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }

                if (oidIntList.Count > 0)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        // Call to execute NetMonMPGenerator and return its output or any error
        public static string ExecuteNetMonMpGenerator(out int exitCode)
        {
            try
            {
                string xmlFilePath = GetXmlFilePath();
                // Being an out parameter, exitCode must be set on every path; -1 is what the
                // caller sees if the run never finishes.
                exitCode = -1;
                using Process process = new Process();
                process.StartInfo.FileName = NetMonMpGeneratorExePath;
                // Passes the project file as input and its folder as output, so a path such as
                // C:\work\a.proj.xml gives -W -I "C:\work\a.proj.xml" -O "C:\work". A path with no
                // backslash makes Substring throw, which the catch below reports.
                process.StartInfo.Arguments = "-W -I \"" + xmlFilePath + "\" -O \""
                                              + xmlFilePath.Substring(0, xmlFilePath.LastIndexOf('\\'))
                                              + "\"";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardError = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                // Stdout is read to the end before waiting, so a full output pipe cannot block the
                // child; stderr is not redirected, so no unread pipe can fill.
                string result = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return result;
            }
            catch(Exception exp)
            {
                exitCode = -1;
                return exp.Message;
            }
        }


        // Function to Backtrack from source to find TreeviewItem
        public static TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is TreeViewItem))
                source = VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }

        public static TreeView FetchMibTree()
        {
            return Application.Current.Properties["mibTreeView"] as TreeView;
        }

        /// <summary>
        /// Returns early only when there are no new files and the view already has items. Otherwise
        /// it clears the view, reimports every file listed under "mibFile", then compiles each new
        /// unlisted file, adding it to the list only after a successful import. On a parse error
        /// the user chooses whether to go on; No skips the remaining files.
        /// </summary>
        public static void GenerateMibTree(List<string> fileNames)
        {
            if (fileNames.Count == 0 && FetchMibTree().Items.Count != 0)
            {
                return;
            }
            FetchMibTree().Items.Clear();
            DefaultObjectRegistry objectRegistry = DefaultObjectRegistry.Instance;

            foreach (string mibFileName in (Application.Current.Properties["mibFile"] as List<string>))
            {
                objectRegistry.Import(Parser.Compile(mibFileName));
            }
            foreach (string file in fileNames)
            {
                if (!(Application.Current.Properties["mibFile"] as List<string>).Contains(file))
                {
                    try
                    {
                        objectRegistry.Import(Parser.Compile(file));
                        (Application.Current.Properties["mibFile"] as List<string>).Add(file);
                    }
                    catch (Exception e)
                    {
                        MessageBoxResult retryLoading = MessageBox.Show(string.Format(ToolResources.MIBParseError, file.Substring(file.LastIndexOf('\\') + 1), e.Message), ToolResources.Note, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        if (MessageBoxResult.No == retryLoading)
                        {
                            break;
                        }
                    }
                }
            }

            // A non-null status is shown to the user. Every still-pending module is then removed
            // from the registry along with any listed path containing its name, and the tree is
            // refreshed again; the ToList copies allow removal while iterating.
            string refreshstatus = objectRegistry.Refresh();
            if (refreshstatus != null)
            {
                MessageBox.Show(refreshstatus);
                //Remove Pending modules
                foreach (string pendingModule in objectRegistry.Tree.PendingModules.ToList())
                {
                    objectRegistry.Tree.Remove(pendingModule);
                    foreach (string mibpath in (Application.Current.Properties["mibFile"] as List<string>).ToList())
                    {
                        if (mibpath.Contains(pendingModule)) (Application.Current.Properties["mibFile"] as List<string>).Remove(mibpath);
                    }
                }
                objectRegistry.Tree.Refresh();
            }
            // The registry root's second child, as a Definition, becomes the single top item of
            // the MIB view.
            FetchMibTree().Items.Add(new MIBNode(objectRegistry.Tree.Root.Children.ElementAt(1) as Definition));
        }

        /// <summary>
        /// False as soon as any tab title ends with the unsaved marker; true when none does or
        /// there are no tabs.
        /// </summary>
        public static bool VerifyUnsavedTabs()
        {
            TabControl tabControls = Application.Current.Properties["tabControl"] as TabControl;
            foreach (ClosableTabItem tabItem in tabControls.Items)
            {
                if (tabItem.Title.ElementAt(tabItem.Title.Length - 1).Equals(Asterix[0]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Relative paths resolve against the working directory; on a repeat call these are already
        /// listed, so they are reimported but not added again.
        /// </summary>
        public static void LoadDefaultMibs()
        {
            string[] defaultfilesName = new string[] { @".\SNMPv2-CONF.txt", @".\SNMPv2-MIB.txt", @".\SNMPv2-SMI.txt", @".\SNMPv2-TC.txt", @".\SNMPv2-TM.txt", @".\rfc1213.txt", @".\rfc1212.txt", @".\rfc2863.txt" };
            GenerateMibTree(defaultfilesName.ToList());
        }

        /// <summary>
        /// The add order must match the index constants, because FindDeviceAndComponentIndex and
        /// InsertinTreeView reach children by position.
        /// </summary>
        public static Node CreateNewDeviceNode()
        {
            Node deviceNode = new Node { Name = ToolResources.Device, Type = NodeType.Device };
            deviceNode.SetIsSelected();
            Node rulesNode = new Node { Name = ToolResources.Rules, Type = NodeType.Rules };
            Node unitMonitorsNode = new Node { Name = ToolResources.UnitMonitors, Type = NodeType.Monitors };
            Node componentsNode = new Node { Name = ToolResources.Components, Type = NodeType.Components };
            deviceNode.ChildList.Add(rulesNode);
            deviceNode.ChildList.Add(unitMonitorsNode);
            deviceNode.ChildList.Add(componentsNode);

            return deviceNode;
        }

        /// <summary>
        /// The component's rules folder uses ComponentsRule, which NavigateToPage sends to
        /// DevicesInfo like the other folder nodes.
        /// </summary>
        public static Node CreateNewComponent()
        {
            Node componentNode = new Node { Name = ToolResources.Component, Type = NodeType.Component };
            Node componentRulesNode = new Node { Name = ToolResources.Rules, Type = NodeType.ComponentsRule };
            Node unitMonitorsNode = new Node { Name = ToolResources.UnitMonitors, Type = NodeType.Monitors };
            componentNode.ChildList.Add(componentRulesNode);
            componentNode.ChildList.Add(unitMonitorsNode);
            componentNode.SetIsSelected();

            return componentNode;
        }
    }
}
