namespace MPGenerationTool
{
    using System.Collections.Generic;
    using System.Linq;
    using Lextm.SharpSnmpLib.Mib;

    /// <summary>
    /// Represents a searcher to modify the MIB tree for search functionality.
    /// </summary>
    public class SearchMibTree
    {
        /// <summary>
        /// A singleton Instance.
        /// </summary>
        private static SearchMibTree _instance = null;

        /// <summary>
        /// List of definitions to search from.
        /// </summary>
        private static List<Definition> _dataSource;

        /// <summary>
        /// Holds the number of hit by each definition.
        /// </summary>
        private static Dictionary<int, int> _hitCount;

        /// <summary>
        /// Holds the number of modules loaded
        /// </summary>
        private static int _loadedMibCount;

        /// <summary>
        /// Prevents a default instance of the SearchMibTree class from being created.
        /// </summary>
        private SearchMibTree()
        {
            _dataSource = new List<Definition>();
            _hitCount = new Dictionary<int, int>();

            // Only the second child of the tree root is indexed; the search store starts from that
            // subtree.
            ConstructStore(((DefaultObjectRegistry.Instance.Tree.Root.Children
                    .ElementAt(1)) as Definition));

            // The module count is remembered so a later search can tell that new modules have been
            // loaded.
            _loadedMibCount = DefaultObjectRegistry.Instance.Tree.LoadedModules.Count;
        }

        /// <summary>
        /// Gets singleton instance of SearchMibTree.
        /// </summary>
        public static SearchMibTree Instance
        {
            get
            {
                // This lazy creation has no lock, so it expects to be used from a single thread,
                // the UI thread.
                if (_instance != null)
                {
                    return _instance;
                }

                _instance = new SearchMibTree();
                return _instance;
            }
        }

        /// <summary>
        /// Construct a list to search from.
        /// </summary>
        /// <param name="rootDefinition">Root of the source tree.</param>
        private void ConstructStore(Definition rootDefinition)
        {
            // Children that are not Definitions are cast to null and skipped, along with their
            // subtrees.
            if (rootDefinition != null)
            {
                // Nodes are added depth-first, and hit counts are keyed by position in this list,
                // so the order must not change between counting and lookup.
                _dataSource.Add(rootDefinition);
                foreach (Definition node in rootDefinition.Children)
                {
                    ConstructStore(node);
                }
            }
        }

        /// <summary>
        /// Re construct the source tree when new modules are added.
        /// </summary>
        private void ReConstructStore()
        {
            _dataSource.Clear();
            ConstructStore(((DefaultObjectRegistry.Instance.Tree.Root.Children
                    .ElementAt(1)) as Definition));
        }

        /// <summary>
        /// Search the tree based on the search string containing space separated words.
        /// </summary>
        /// <param name="searchString">String to search for.</param>
        /// <returns>List of definitions matching the search string.</returns>
        public List<Definition> SearchString(string searchString)
        {
            // Counts from an earlier search are dropped so each result reflects only the current
            // words.
            _hitCount.Clear();

            // If modules were loaded since the last build, the list is rebuilt before indices are
            // used.
            if (_loadedMibCount != DefaultObjectRegistry.Instance.Tree.LoadedModules.Count)
            {
                ReConstructStore();
                _loadedMibCount = DefaultObjectRegistry.Instance.Tree.LoadedModules.Count;
            }

            // Splitting on space, comma and semicolon leaves empty pieces for repeated separators;
            // these are skipped.
            foreach (string searchWord in searchString.Split(new[] { ' ', ',', ';' }))
            {
                if (searchWord.Length > 0)
                {
                    SearchWord(searchWord);
                }
            }

            var hitList = _hitCount.ToList();
            // Ordered by hit count, highest first. With "if mib", a definition matching both words
            // (2 hits) comes before one matching only one word (1 hit).
            hitList.Sort((x, y) => y.Value.CompareTo(x.Value));
            List<Definition> definitionList = new List<Definition>();
            foreach (var pair in hitList)
            {
                definitionList.Add(_dataSource.ElementAt(pair.Key));
            }

            return definitionList;
        }

        /// <summary>
        /// Search the tree based on one word. If found, increase the hit count for the definition.
        /// </summary>
        /// <param name="word">Word to search for.</param>
        private void SearchWord(string word)
        {
            // Each word adds at most one hit per definition, so the count equals the number of
            // distinct search words that matched.
            for (int i = 0; i < _dataSource.Count; ++i)
            {
                string wordsInDefinition = _dataSource[i].Name + " " + _dataSource[i].Description + " " + _dataSource[i].ID + " " + _dataSource[i].ModuleName;

                // The match is a case-insensitive substring check on name, description, ID and
                // module name joined together.
                if (wordsInDefinition.ToLower().Contains(word.ToLower()))
                {
                    if (_hitCount.ContainsKey(i))
                    {
                        _hitCount[i] = _hitCount[i] + 1;
                    }
                    else
                    {
                        _hitCount.Add(i, 1);
                    }
                }
            }
        }
    }
}
