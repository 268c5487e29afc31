/*
 * Parses the input definition XML into an object tree: a Device with its discovery, monitoring and
 * components, and Components with their discovery and monitoring. Each level reads its own XML
 * node in its constructor and builds child objects through XmlObjectFactory. Every property setter
 * raises a matching Dirty flag. Validate methods use these flags to tell an absent element from an
 * empty one. Validation reports problems through the shared diagnostic object instead of throwing,
 * so one pass can collect every error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    public abstract class XmlObject
    {
        private String _name;
        /// <summary>
        /// Set by the setter whenever a value is assigned, even if that value is empty. Validation
        /// relies on this flag to report a missing attribute separately from a blank one.
        /// </summary>
        public bool DirtyName;

        private String _description;
        public bool DirtyDescription;

        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                DirtyName = true;
                _name = value;
            }
        }

        public String Description
        {
            get { return _description; }
            set { 
                DirtyDescription = true;
                _description = value;
            }
        }

        protected MpGenDiagnostic DiagnosticObj = MpGenDiagnostic.Singleton;

        /// <summary>
        /// Name and Description are only assigned when the attribute exists. An absent attribute
        /// therefore leaves the Dirty flag false, while Name="" sets it.
        /// </summary>
        protected XmlObject(XmlNode inputNode)
        {
            if (inputNode == null)
            {
                throw new ArgumentNullException("inputNode");
            }

            if (inputNode.Attributes["Name"] != null)
            {
                Name = inputNode.Attributes["Name"].Value.Trim();
            }

            if (inputNode.Attributes["Description"] != null)
            {
                Description = inputNode.Attributes["Description"].Value.Trim();
            }
        }
        protected XmlObject()
        {
        }
        public virtual void Validate(){}

        /// <summary>
        /// The name check runs in three steps: a missing attribute logs NodeAttribNotSpec and stops
        /// there, a whitespace-only name logs InvalidName, and the character check then runs on
        /// whatever value remains.
        /// </summary>
        protected void ValidateName(string nodeName)
        {
            if (!DirtyName)
            {
                DiagnosticObj.LogError(ExceptionId.NodeAttribNotSpec, new object[] { "Name", nodeName});
                return;
            }
            if (String.IsNullOrWhiteSpace(Name))
            {
                DiagnosticObj.LogError(ExceptionId.InvalidName, new object[] {nodeName});
            }
            CheckForInvalidXMLChars("Name", Name);
        }

        protected void ValidateDescription()
        {
            if (DirtyDescription)
            {
                CheckForInvalidXMLChars("Description", Description);
            }
        }

        /// <summary>
        /// Blank values are skipped. Any single one of the five characters is enough to log the
        /// error once, and validation continues.
        /// </summary>
        protected void CheckForInvalidXMLChars(String attrName, String attrVal)
        {
            // Illegal chars :  <  >  &  '  "
            char[] illegalChars = { '<', '>', '&', '\'', '"' };
            if (!String.IsNullOrWhiteSpace(attrVal) && attrVal.IndexOfAny(illegalChars) != -1)
            {
                DiagnosticObj.LogError(ExceptionId.InvalidXmlCharsInAttr, new object[] { attrVal, attrName});
            }
        }
    }

    public class Alert : XmlObject
    {
        private List<String> _descParamList;
        public bool DirtyDescParamList;

        public List<string> DescParamList
        {
            get
            {
                return _descParamList;
            }
            set
            {
                DirtyDescParamList = true;
                _descParamList = value;
            }
        }

        public Alert(XmlNode inputNode):base(inputNode)
        {
            InitFromXml(inputNode);
        }

        void InitFromXml(XmlNode inputNode)
        {
            // With no DescParam children the list is created empty but still assigned, so
            // DirtyDescParamList becomes true.
            XmlNodeList param = inputNode.SelectNodes("DescParam");
            if (param == null)
            {
                return;
            }
            DescParamList = new List<String>();
            foreach (XmlNode p in param)
            {
                DescParamList.Add(p.InnerText.Trim());
            }
        }
        public override void Validate()
        {
            ValidateName("Alert");
            ValidateDescription();
        }
    }

    public class Component : XmlObject
    {
        private string _type;
        public bool DirtyType;
        /// <summary>
        /// The six built-in component types. Comparisons against this list are case-sensitive, so
        /// "memory" counts as a custom type.
        /// </summary>
        private static List<String> ComponentType = new List<string>()
                                                       { "Memory", "Processor", "Fan", "PowerSupply", "TemperatureSensor", "VoltageSensor"};

        public String Type
        {
            get
            {
                return _type;
            }
            set
            {
                DirtyType = true;
                _type = value;
            }
        }
        /// <summary>
        /// This static dictionary is shared by all Component instances. Memory and Processor start
        /// as true and the other built-ins as false. Every unseen type is added during parsing and
        /// stays for the rest of the process.
        /// </summary>
        public static Dictionary<string, bool> ExistingDependency = new Dictionary<string, bool>()
                                                            {
                                                                {ComponentType[0],true},
                                                                {ComponentType[1],true},
                                                                {ComponentType[2],false},
                                                                {ComponentType[3],false},
                                                                {ComponentType[4],false},
                                                                {ComponentType[5],false},
                                                            };
        private ComponentDiscovery _discovery;
        public bool DirtyDiscovery;

        private Monitoring _monitoring;
        public bool DirtyMonitoring;
        
        public ComponentDiscovery Discovery
        {
            get
            {
                return _discovery;
            }
            set
            {
                DirtyDiscovery = true;
                _discovery = value;
            }
        }

        public Monitoring Monitoring
        {
            get
            {
                return _monitoring;
            }
            set
            {
                DirtyMonitoring = true;
                _monitoring = value;
            }
        }

        public bool CustomComponent { get; set; }
        public bool NewCustomComponent { get; set; }

        public Component(XmlNode inputNode)
            : base(inputNode)
        {
            InitFromXml(inputNode);
        }

        void InitFromXml(XmlNode inputNode)
        {
            if (inputNode.Attributes != null && inputNode.Attributes["Type"] != null &&
                inputNode.Attributes["Type"].Value != null)
            {
                Type = inputNode.Attributes["Type"].Value.Trim();
                // A type that is not alphanumeric is logged but still recorded and used.
                if (!StringUtil.IsAlphaNumeric(Type))
                {
                    DiagnosticObj.LogError(ExceptionId.InvalidCompType, new object[] {Type});
                }
                // Only the first component of an unseen type counts as new. With two components of
                // Type "Widget", the first gets NewCustomComponent true and registers the type,
                // and the second gets false. Both get CustomComponent true.
                if (ExistingDependency.ContainsKey(Type))
                {
                    NewCustomComponent = false;
                }
                else
                {
                    NewCustomComponent = true;
                    ExistingDependency.Add(Type, false);
                }
                CustomComponent = !ComponentType.Contains(Type);
            }
            // Runs before the discovery and monitoring children are built from the same node.
            SnmpOid.InitOidsWithParentNode(inputNode);
            XmlNode compDisc = XmlUtil.GetSingleChildNode(inputNode, "ComponentDiscovery");
            if (compDisc != null)
            {
                // The "as" cast yields null if the factory returns another type, yet the setter
                // still marks the discovery as supplied.
                Discovery = XmlObjectFactory.CreateXmlObject(compDisc) as ComponentDiscovery;
            }

            XmlNode compMon = XmlUtil.GetSingleChildNode(inputNode, "Monitoring");
            if (compMon != null)
            {
                Monitoring = XmlObjectFactory.CreateXmlObject(compMon) as Monitoring;
            }
        }

        /// <summary>
        /// When the name attribute is missing, discovery and type checks are skipped entirely.
        /// Monitoring is validated either way.
        /// </summary>
        public override void Validate()
        {
            if (!DirtyName)
            {
                DiagnosticObj.LogError(ExceptionId.CompNameNotFound);
            }
            else
            {
                if (String.IsNullOrWhiteSpace(Name))
                {
                    DiagnosticObj.LogError(ExceptionId.CompInvalidName, new object[] {Name});
                }
                if (DirtyDiscovery)
                {
                    Discovery.Validate();
                }
                else
                {
                    DiagnosticObj.LogError(ExceptionId.CdNodeNotFound, new object[] {Name});
                }

                if (!DirtyType)
                {
                    DiagnosticObj.LogError(ExceptionId.CompTypeNotFound, new object[] { Name });
                }
            }
            
            if (DirtyMonitoring)
            {
                Monitoring.Validate();
            }
        }
    }

    public class ComponentDiscovery : XmlObject
    {
        private ConditionExpr _discoveryOid;
        public bool DirtyDiscoveryOid;

        private SnmpOid _snmpOid;
        public bool DirtySnmpOid;

        public ConditionExpr DiscoveryOid
        {
            get
            {
                return _discoveryOid;
            }
            set
            {
                DirtyDiscoveryOid = true;
                _discoveryOid = value;
            }
        }

        public SnmpOid SnmpOid
        {
            get
            {
                return _snmpOid;
            }
            set
            {
                DirtySnmpOid = true;
                _snmpOid = value;
            }
        }

        public bool DirtyCondition;

        public ComponentDiscovery(XmlNode inputNode)
            : base(inputNode)
        {
            InitFromXml(inputNode);
        }

        void InitFromXml(XmlNode inputNode)
        {
            // A missing DiscoveryOid logs an error and leaves both properties unset, which also
            // leaves DirtyCondition false.
            XmlNode discoveryOidNode = inputNode.SelectSingleNode("DiscoveryOid");
            if (discoveryOidNode == null)
            {
                DiagnosticObj.LogError(ExceptionId.CdOidNodeNotFound);
                return;
            }
            // The OID comes from the element's trimmed text, while ConditionExpr reads the same
            // element for any condition.
            SnmpOid = new SnmpOid(discoveryOidNode.InnerText.Trim());
            DiscoveryOid = new ConditionExpr(discoveryOidNode);
            // A condition counts as present if any one of operator, value or data type was given.
            // A bare OID skips condition validation.
            if (DiscoveryOid.DirtyOperator || DiscoveryOid.DirtyValue || DiscoveryOid.DirtyDataType)
            {
                DirtyCondition = true;
            }
        }
        public override void Validate()
        {
            if (DirtyCondition)
            {
                DiscoveryOid.Validate("DiscoveryOid");
            }
        }
    }

    public class Device : XmlObject
    {
        private List<DeviceDiscovery> _discoveryList;
       public bool DirtyDiscoveryList;

        private DeviceMonitoring _monitoring;
        public bool DirtyMonitoring;

        private List<Component> _components;
        public bool DirtyComponents;

        public List<DeviceDiscovery> DiscoveryList
        {
            get
            {
                return _discoveryList;
            }
            set
            {
                DirtyDiscoveryList = true;
                _discoveryList = value;
            }
        }

        public DeviceMonitoring Monitoring
        {
            get
            {
                return _monitoring;
            }
            set
            {
                DirtyMonitoring = true;
                _monitoring = value;
            }
        }

        public List<Component> Components
        {
            get
            {
                return _components;
            }
            set
            {
                DirtyComponents = true;
                _components = value;
            }
        }

        public Device(XmlNode inputNode):base(inputNode)
        {
            // Called before parsing, so it precedes every InitOidsWithParentNode call made by this
            // device's components.
            SnmpOid.ClearOidTable();
            InitFromXml(inputNode);
        }

        void InitFromXml(XmlNode inputNode)
        {

            // Only one DeviceDiscovery child is read, so DiscoveryList holds at most one entry.
            // Validate therefore checks just the first.
            XmlNode deviceDisc = XmlUtil.GetSingleChildNode(inputNode, "DeviceDiscovery");

            if (deviceDisc !=null)
            {
                if (DiscoveryList == null)
                {
                    DiscoveryList = new List<DeviceDiscovery>();
                }
                DiscoveryList.Add(XmlObjectFactory.CreateXmlObject(deviceDisc) as DeviceDiscovery);
            }

            XmlNode deviceMon = XmlUtil.GetSingleChildNode(inputNode, "Monitoring");

            if (deviceMon != null)
            {
                // Built directly rather than through XmlObjectFactory.
                Monitoring = new DeviceMonitoring(deviceMon);
            }

            XmlNode compsNode = XmlUtil.GetSingleChildNode(inputNode, "Components");
            if (compsNode != null)
            {
                // A Components element with no Component children still produces an empty list and
                // sets DirtyComponents.
                if (Components == null)
                {
                    Components = new List<Component>();
                }
                XmlNodeList subComponents = compsNode.SelectNodes("Component");
                if (subComponents != null)
                {
                    foreach (XmlNode subNode in subComponents)
                    {
                        Components.Add(XmlObjectFactory.CreateXmlObject(subNode) as Component);
                    }
                }
            }
        }

        /// <summary>
        /// As with Component, a missing name skips the discovery check, while monitoring and every
        /// component are validated regardless.
        /// </summary>
        public override void Validate()
        {
            if (!DirtyName)
            {
                DiagnosticObj.LogError(ExceptionId.DevNameNotFound);
            }
            else
            {
                if (String.IsNullOrWhiteSpace(Name))
                {
                    DiagnosticObj.LogError(ExceptionId.DevInvalidName, new object[] {Name});
                }
                if (DirtyDiscoveryList)
                {
                    DiscoveryList.First().Validate();
                }
                else
                {
                    DiagnosticObj.LogError(ExceptionId.DdNodeNotFound, new object[] { Name });    
                }
            }

            if (DirtyMonitoring)
            {
                Monitoring.Validate();
            }

            if (DirtyComponents)
            {
                foreach (Component comp in Components)
                {
                    comp.Validate();
                }
            }
        }
    }

    public class DeviceDiscovery : XmlObject
    {
        private String _sysObjId;
        public bool DirtySysObjId;

        private DeviceTypeEnum _type;
        public bool DirtyType;

        private string _vendor;
        public bool DirtyVendor;

        private string _model;
        public bool DirtyModel;


        public String SysObjId
        {
            get
            {
                return _sysObjId;
            }
            set
            {
                DirtySysObjId = true;
                _sysObjId = value;
            }
        }

        public DeviceTypeEnum Type
        {
            get
            {
                return _type;
            }
            set
            {
                DirtyType = true;
                _type = value;
            }
        }

        public String Vendor
        {
            get
            {
                return _vendor;
            }
            set
            {
                DirtyVendor = true;
                _vendor = value;
            }
        }

        public String Model
        {
            get
            {
                return _model;
            }
            set
            {
                DirtyModel = true;
                _model = value;
            }
        }

        /// <summary>
        /// Falls back to "Node" whenever Type was never assigned, which includes a Type element
        /// whose text failed to parse.
        /// </summary>
        public String DeviceType
        {
            get
            {
                if (!DirtyType)
                {
                    return DeviceTypeEnum.Node.ToString();
                }

                return Type.ToString();
            }
        }

        public DeviceDiscovery(XmlNode inputNode):base(inputNode)
        {
            InitFromXml(inputNode);
        }

        void InitFromXml(XmlNode inputNode)
        {
            XmlNode sysObjNode = XmlUtil.GetSingleChildNode(inputNode, "SysObjId");
            if (sysObjNode != null)
            {
                SysObjId = sysObjNode.InnerText.Trim();
            }

            XmlNode typeNode = XmlUtil.GetSingleChildNode(inputNode, "Type");
            if (typeNode != null)
            {
                DeviceTypeEnum eType;
                // Matching ignores case. As with Enum.TryParse generally, a numeric string also
                // parses, even one that matches no named value.
                if (Enum.TryParse(typeNode.InnerText.Trim(), true, out eType))
                {
                    Type = eType;
                }
                else
                {
                    DiagnosticObj.LogError(ExceptionId.InvalidDeviceType, new object[] { typeNode.InnerText.Trim() });    
                }
            }
       

            XmlNode vendorNode = XmlUtil.GetSingleChildNode(inputNode, "Vendor");
            if (vendorNode != null)
            {
                Vendor = vendorNode.InnerText.Trim();
            }

            XmlNode modelNode = XmlUtil.GetSingleChildNode(inputNode, "Model");
            if (modelNode != null)
            {
                Model = modelNode.InnerText.Trim();
            }
        }

        public override void Validate()
        {

            // SysObjId is the only required discovery value: it is reported when absent or blank.
            // Vendor and Model are only checked for markup characters when given.
            if (!DirtySysObjId || String.IsNullOrWhiteSpace(SysObjId))
            {
                DiagnosticObj.LogError(ExceptionId.InvalidSysObjId);    
            }
            if (DirtyModel)
            {
                CheckForInvalidXMLChars("Model", Model);
            }
            if (DirtyVendor)
            {
                CheckForInvalidXMLChars("Vendor", Vendor);
            }
        }


    }
}
