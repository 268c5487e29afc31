// Stand-in for Lextm.SharpSnmpLib.Mib, which no registry here serves: only the members the tool
// calls, written from its calls.
using System.Collections.Generic;

namespace Lextm.SharpSnmpLib.Mib
{
    /// <summary>
    /// One node of the OID tree: a well-known root, a named MIB definition or an unnamed arc.
    /// </summary>
    public class Definition
    {
        private readonly SortedList<uint, Definition> _children = new SortedList<uint, Definition>();

        internal Definition(Definition parent, uint number, string name)
        {
            Name = name ?? number.ToString();
            ModuleName = string.Empty;
            ID = parent == null ? string.Empty : (parent.ID.Length == 0 ? number.ToString() : parent.ID + "." + number);
        }

        /// <summary>
        /// Ordered by arc number, so the roots read ccitt, iso, joint-iso-ccitt.
        /// </summary>
        public IEnumerable<Definition> Children
        {
            get { return _children.Values; }
        }

        public string Name { get; internal set; }

        public string Description { get; internal set; }

        /// <summary>
        /// The dotted numeric form, for example "1.3.6.1.2.1.1.1".
        /// </summary>
        public string ID { get; private set; }

        public string ModuleName { get; internal set; }

        public string UniqueName
        {
            get { return ModuleName + "::" + Name; }
        }

        /// <summary>
        /// The SYNTAX of an object, else the kind of the assignment, such as MODULE-IDENTITY.
        /// </summary>
        public string PropertyType { get; internal set; }

        internal Definition Child(uint number)
        {
            Definition child;
            return _children.TryGetValue(number, out child) ? child : null;
        }

        /// <summary>
        /// Returns the existing child with this number, or a new one.
        /// </summary>
        internal Definition Add(uint number, string name)
        {
            Definition child = Child(number);
            if (child == null)
            {
                child = new Definition(this, number, name);
                _children.Add(number, child);
            }
            else if (name != null)
            {
                child.Name = name;
            }
            return child;
        }
    }
}
