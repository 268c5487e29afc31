// Stand-in for Lextm.SharpSnmpLib.Mib, which no registry here serves: only the members the tool
// calls, written from its calls.
namespace Lextm.SharpSnmpLib.Mib
{
    /// <summary>
    /// The answer to an OID search: the deepest known name, followed by any arcs past it.
    /// </summary>
    public class SearchResult
    {
        internal SearchResult(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
