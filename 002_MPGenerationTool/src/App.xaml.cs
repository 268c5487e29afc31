using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MPGenerationTool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// public property for devices.
        /// </summary>
        public Devices devices { get; set; }

        /// <summary>
        /// To store the created or updated Devices.
        /// </summary>
        public Devices newDevices { get; set; }

        /// <summary>
        /// Stores the top level node.
        /// </summary>
        public Node root { get; set; }

        /// <summary>
        /// Stores the mib file names.
        /// </summary>
        public List<string> mibFile { get; set; }

        /// <summary>
        /// Tree View of the MIB file.
        /// </summary>
        public TreeView mibTreeView { get; set; }

        /// <summary>
        /// Stores the xml file path.
        /// </summary>
        public String xmlFilePath { get; set; }

        /// <summary>
        /// Stores the last chosen management pack file path.
        /// </summary>
        public String mpFilePath { get; set; }

        /// <summary>
        /// Contains the tab control,in case another instance of tool is opened from the first.
        /// </summary>
        public Object tabControl { get; set; }

        /// <summary>
        /// Used to persist the state of save button for cases when another tool instance is being opened and the first tool's tab control 
        /// contains focus,which tool's tabs are currently opened.
        /// </summary>
        public SaveEnabler saveEnabler { get; set; }
    }
}
