using System.Windows.Controls;
using Lextm.SharpSnmpLib.Mib;

namespace MPGenerationTool
{
    /// <summary>
    /// OID tree item for one MIB definition; its children are the definition's children.
    /// </summary>
    public class MIBNode : TreeViewItem
    {
        public Definition Definition { get; private set; }

        public MIBNode(Definition definition)
        {
            Definition = definition;
            Header = definition.Name;
            foreach (Definition child in definition.Children)
            {
                Items.Add(new MIBNode(child));
            }
        }
    }
}
