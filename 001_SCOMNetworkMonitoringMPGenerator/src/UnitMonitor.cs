using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     UnitMonitor element.
    ///     <para>It specifies the monitoring condition for a node</para>
    /// </summary>
    public class UnitMonitor : XmlObject
    {
        #region public variables
            // public variable for the monitoring condition to trigger monitor for that node
            private MonitorExpression _firstExpression;
            public bool DirtyFirstExpression;

            // public variable for a second monitoring condition to trigger another monitor for that node
            private MonitorExpression _secondExpression;
            public bool DirtySecondExpression;

            // public variable for a third monitoring condition to trigger another monitor for that node
            private MonitorExpression _thirdExpression;
            public bool DirtyThirdExpression;

            /// <summary>
            /// Gets and sets FirstExpression with property changed
            /// </summary>
            public MonitorExpression FirstExpression
            {
                get { return _firstExpression; }
                set
                {
                    DirtyFirstExpression = true;
                    _firstExpression = value;
                }
            }

            /// <summary>
            /// Gets and sets SecondExpression with property changed
            /// </summary>
            public MonitorExpression SecondExpression
            {
                get { return _secondExpression; }
                set
                {
                    DirtySecondExpression = true;
                    _secondExpression = value;
                }
            }

            /// <summary>
            /// Gets and sets ThirdExpression with property changed
            /// </summary>
            public MonitorExpression ThirdExpression
            {
                get { return _thirdExpression; }
                set
                {
                    DirtyThirdExpression = true;
                    _thirdExpression = value;
                }
            }
            #endregion

        #region ctors
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="inputNode">contains the value given in the UnitMonitor tag of the yaml file</param>
            public UnitMonitor(XmlNode inputNode) : base(inputNode)
            {
                InitFromXml(inputNode);
            }

            /// <summary>
            /// Initialize given XmlNode
            /// </summary>
            /// <param name="inputNode">
            ///     the XmlNode recieved by the ctor
            /// </param>
            private void InitFromXml(XmlNode inputNode)
            {
                // Each expression is optional at load; the first two are required by Validate and
                // the third is not.
                var firstExprNode = XmlUtil.GetSingleChildNode(inputNode, "FirstExpression");
                if (firstExprNode != null)
                {
                    FirstExpression = XmlObjectFactory.CreateXmlObject(firstExprNode) as MonitorExpression;
                }

                var secondExprNode = XmlUtil.GetSingleChildNode(inputNode, "SecondExpression");
                if (secondExprNode != null)
                {
                    SecondExpression = XmlObjectFactory.CreateXmlObject(secondExprNode) as MonitorExpression;
                }

                var thirdExprNode = XmlUtil.GetSingleChildNode(inputNode, "ThirdExpression");
                if (thirdExprNode != null)
                {
                    ThirdExpression = XmlObjectFactory.CreateXmlObject(thirdExprNode) as MonitorExpression;
                }
            }
        #endregion ctors

        /// <summary>
        /// Validation of the object
        /// </summary>
        public override void Validate()
        {
            // Name and description are checked before the expressions so their errors come first.
            ValidateName("UnitMonitor");
            ValidateDescription();
            if (DirtyFirstExpression)
            {
                FirstExpression.Validate();
            }
            else
            {
                DiagnosticObj.LogError(ExceptionId.FirstExprNotFound, Name);
            }
            if (DirtySecondExpression)
            {
                SecondExpression.Validate();
            }
            else
            {
                DiagnosticObj.LogError(ExceptionId.SecExprNotFound,Name);
            }
            // A missing third expression is allowed and logs nothing.
            if (DirtyThirdExpression)
            {
                ThirdExpression.Validate();
            }
        }
    }
}
