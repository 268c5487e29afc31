namespace MPGenerationTool
{
    using System.Xml.Serialization;

    /// <summary>
    /// Represent an unit monitor.
    /// </summary>
    [XmlRoot("UnitMonitor")]
    public class UnitMonitor
    {
        /// <summary>
        /// Gets or sets name of the unit monitor.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets description of the unit monitor.
        /// </summary>
        [XmlAttribute("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets first expression.
        /// </summary>
        [XmlElement("FirstExpression")]
        public FirstExpression FirstExpression { get; set; }

        /// <summary>
        /// Gets or sets second expression.
        /// </summary>
        [XmlElement("SecondExpression")]
        public SecondExpression SecondExpression { get; set; }

        /// <summary>
        /// Gets or sets third expression.
        /// </summary>
        [XmlElement("ThirdExpression")]
        public ThirdExpression ThirdExpression { get; set; }

        /// <summary>
        /// Constructor to initialize an unit monitor.
        /// </summary>
        /// <param name="name">Name of the unit monitor.</param>
        /// <param name="description">Description of the unit monitor.</param>
        /// <param name="first">First expression of the unit monitor.</param>
        /// <param name="second">Second expression of the unit monitor.</param>
        /// <param name="third">Third expression of the unit monitor.</param>
        public UnitMonitor(string name, string description, FirstExpression first, SecondExpression second, ThirdExpression third)
        {
            Name = name;
            Description = description;

            FirstExpression = first;
            SecondExpression = second;
            ThirdExpression = third;
        }

        /// <summary>
        /// Constructor to initialize an unit monitor.
        /// </summary>
        public UnitMonitor()
        {
            Name = string.Empty;
            Description = string.Empty;

            FirstExpression = new FirstExpression();
            SecondExpression = new SecondExpression();
            // The third expression is optional; null means the monitor has only two states.
            ThirdExpression = null;
        }

        /// <summary>
        /// Constructor to initialize an unit monitor with another monitor for property initialization.
        /// </summary>
        /// <param name="monitor">Monitor to copy properties from.</param>
        public UnitMonitor(UnitMonitor monitor)
        {
            // The expressions are copied rather than shared, so editing the copy leaves the source
            // monitor unchanged.
            Name = monitor.Name;
            Description = monitor.Description;

            FirstExpression = new FirstExpression(monitor.FirstExpression);
            SecondExpression = new SecondExpression(monitor.SecondExpression);

            // A missing third expression stays null in the copy.
            if (monitor.ThirdExpression != null)
            {
                ThirdExpression = new ThirdExpression(monitor.ThirdExpression);
            }
        }

        /// <summary>
        /// Validates the Monitor if it is properly filled.
        /// All fields must be not null or empty and expressions must be
        /// properly set.
        /// </summary>
        /// <param name="deviceIndex">Device context.</param>
        /// <returns>True if all fields are valid, false otherwise.</returns>
        public bool Validate(int deviceIndex)
        {
            // Name and the first two expressions are always required.
            if (string.IsNullOrWhiteSpace(Name) || !FirstExpression.Validate(deviceIndex) || !SecondExpression.Validate(deviceIndex))
            {
                return false;
            }

            // A third expression with an empty state is treated as unused and is not validated.
            if (ThirdExpression != null && !string.IsNullOrEmpty(ThirdExpression.State) && !ThirdExpression.Validate(deviceIndex))
            {
                return false;
            }

            return true;
        }
    }
}
