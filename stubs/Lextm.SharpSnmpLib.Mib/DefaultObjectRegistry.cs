// Stand-in for Lextm.SharpSnmpLib.Mib, which no registry here serves: only the members the tool
// calls, written from its calls.
using System.Collections.Generic;
using System.Linq;

namespace Lextm.SharpSnmpLib.Mib
{
    /// <summary>
    /// The one object registry of the process, holding the OID tree that modules are imported into.
    /// </summary>
    public class DefaultObjectRegistry
    {
        private static DefaultObjectRegistry _instance;

        private DefaultObjectRegistry()
        {
            Tree = new ObjectTree();
        }

        public static DefaultObjectRegistry Instance
        {
            get { return _instance ?? (_instance = new DefaultObjectRegistry()); }
        }

        public ObjectTree Tree { get; private set; }

        /// <summary>
        /// The modules wait as pending until Refresh.
        /// </summary>
        public void Import(IEnumerable<MibModule> modules)
        {
            foreach (MibModule module in modules)
            {
                Tree.Import(module);
            }
        }

        /// <summary>
        /// Loads what can be loaded. Returns null when no module is left pending, else a message
        /// naming each pending module and the modules it waits for.
        /// </summary>
        public string Refresh()
        {
            Tree.Refresh();
            if (Tree.PendingModules.Count == 0)
            {
                return null;
            }
            return "These modules are not loaded, because modules they import are missing: " + string.Join("; ",
                Tree.PendingModules.Select(module => module + " (imports " + string.Join(", ", Tree.MissingImports(module)) + ")"));
        }
    }
}
