// Stand-in for Lextm.SharpSnmpLib.Mib, which no registry here serves: only the members the tool
// calls, written from its calls.
using System.Collections.Generic;
using System.Linq;

namespace Lextm.SharpSnmpLib.Mib
{
    /// <summary>
    /// The OID tree under the well-known roots. An imported module waits as pending until every
    /// module it imports is loaded; then its definitions join the tree.
    /// </summary>
    public class ObjectTree
    {
        private readonly Dictionary<string, MibModule> _pending = new Dictionary<string, MibModule>();
        private readonly List<string> _loaded = new List<string>();
        private readonly Dictionary<string, Definition> _names = new Dictionary<string, Definition>();

        internal ObjectTree()
        {
            Root = new Definition(null, 0, string.Empty);
            _names.Add("ccitt", Root.Add(0, "ccitt"));
            _names.Add("iso", Root.Add(1, "iso"));
            _names.Add("joint-iso-ccitt", Root.Add(2, "joint-iso-ccitt"));
        }

        public Definition Root { get; private set; }

        public IList<string> PendingModules
        {
            get { return _pending.Keys.ToList(); }
        }

        public IList<string> LoadedModules
        {
            get { return _loaded.AsReadOnly(); }
        }

        /// <summary>
        /// Follows the arcs as far as the tree knows them: 1.3.6.1.2.1.1.1.0 gives "sysDescr.0".
        /// </summary>
        public SearchResult Search(uint[] id)
        {
            Definition node = Root;
            int known = 0;
            while (known < id.Length && node.Child(id[known]) != null)
            {
                node = node.Child(id[known++]);
            }
            var names = new List<string>();
            if (known > 0)
            {
                names.Add(node.Name);
            }
            names.AddRange(id.Skip(known).Select(arc => arc.ToString()));
            return new SearchResult(string.Join(".", names));
        }

        /// <summary>
        /// Drops a pending module.
        /// </summary>
        public void Remove(string moduleName)
        {
            _pending.Remove(moduleName);
        }

        /// <summary>
        /// Loads every pending module whose imports are all loaded, until none is left that can be.
        /// </summary>
        public void Refresh()
        {
            MibModule ready;
            while ((ready = _pending.Values.FirstOrDefault(module => !MissingImports(module.Name).Any())) != null)
            {
                _pending.Remove(ready.Name);
                Load(ready);
                _loaded.Add(ready.Name);
            }
        }

        internal void Import(MibModule module)
        {
            if (!_loaded.Contains(module.Name))
            {
                _pending[module.Name] = module;
            }
        }

        internal IEnumerable<string> MissingImports(string moduleName)
        {
            return _pending[moduleName].Imports.Where(import => !_loaded.Contains(import)).Distinct();
        }

        /// <summary>
        /// An entry may name a parent defined later in its module, so the entries are gone through
        /// until no more of them can be placed; any left name a parent that is not known.
        /// </summary>
        private void Load(MibModule module)
        {
            var waiting = new List<MibEntry>(module.Entries);
            int placed;
            do
            {
                placed = waiting.RemoveAll(entry => Place(entry, module.Name));
            }
            while (placed > 0);
        }

        private bool Place(MibEntry entry, string moduleName)
        {
            var arcs = entry.Arcs;
            Definition node = Root;
            int first = 0;
            if (arcs.Count > 0 && arcs[0].Value == null)
            {
                // The first arc names a known definition: "{ mib-2 1 }".
                if (arcs.Count == 1 || !_names.TryGetValue(arcs[0].Key, out node))
                {
                    return false;
                }
                first = 1;
            }
            if (arcs.Count == 0 || arcs.Skip(first).Any(arc => arc.Value == null))
            {
                return false;
            }
            foreach (var arc in arcs.Skip(first))
            {
                node = node.Add(arc.Value.Value, arc.Key);
                if (arc.Key != null)
                {
                    _names[arc.Key] = node;
                }
            }
            node.Name = entry.Name;
            node.ModuleName = moduleName;
            node.Description = entry.Description;
            node.PropertyType = entry.Syntax ?? entry.Kind;
            _names[entry.Name] = node;
            return true;
        }
    }
}
