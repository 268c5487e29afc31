// Stand-in for Lextm.SharpSnmpLib.Mib, which no registry here serves: only the members the tool
// calls, written from its calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lextm.SharpSnmpLib.Mib
{
    /// <summary>
    /// One SMI module read from a file: its name, the modules it imports and its OID assignments.
    /// </summary>
    public class MibModule
    {
        internal MibModule(string name)
        {
            Name = name;
            Imports = new List<string>();
            Entries = new List<MibEntry>();
        }

        public string Name { get; private set; }

        internal List<string> Imports { get; private set; }

        internal List<MibEntry> Entries { get; private set; }
    }

    /// <summary>
    /// An assignment whose value is an OID, such as "{ mib-2 1 }": each arc has a name, a number or
    /// both, and the first may be the name of a definition elsewhere.
    /// </summary>
    internal class MibEntry
    {
        public string Name;
        public string Kind;
        public string Description;
        public string Syntax;
        public List<KeyValuePair<string, uint?>> Arcs = new List<KeyValuePair<string, uint?>>();
    }

    /// <summary>
    /// Reads SMI MIB module files. Type assignments, macros and traps carry no OID and are skipped.
    /// </summary>
    public static class Parser
    {
        private static readonly HashSet<string> Macros = new HashSet<string>
        {
            "OBJECT-TYPE", "MODULE-IDENTITY", "OBJECT-IDENTITY", "NOTIFICATION-TYPE", "TRAP-TYPE",
            "OBJECT-GROUP", "NOTIFICATION-GROUP", "MODULE-COMPLIANCE", "AGENT-CAPABILITIES"
        };

        private static readonly HashSet<string> Clauses = new HashSet<string>
        {
            "UNITS", "MAX-ACCESS", "ACCESS", "MIN-ACCESS", "STATUS", "DESCRIPTION", "REFERENCE", "INDEX",
            "AUGMENTS", "DEFVAL", "DISPLAY-HINT", "WRITE-SYNTAX"
        };

        /// <summary>
        /// Reads every module in the file; a file that cannot be read or holds no module throws.
        /// </summary>
        public static IList<MibModule> Compile(string fileName)
        {
            List<string> tokens = Tokenize(File.ReadAllText(fileName));
            var modules = new List<MibModule>();
            int i = 0;
            int definitions;
            while ((definitions = tokens.IndexOf("DEFINITIONS", i)) > 0)
            {
                int begin = tokens.IndexOf("BEGIN", definitions);
                if (begin < 0)
                {
                    throw new FormatException("BEGIN is missing after " + tokens[definitions - 1] + " DEFINITIONS.");
                }
                var module = new MibModule(tokens[definitions - 1]);
                i = ParseBody(tokens, begin + 1, module);
                modules.Add(module);
            }
            if (modules.Count == 0)
            {
                throw new FormatException("No MIB module was found in " + fileName + ".");
            }
            return modules;
        }

        /// <summary>
        /// Splits the text into words, numbers, quoted strings and symbols, dropping "--" comments.
        /// </summary>
        private static List<string> Tokenize(string text)
        {
            var tokens = new List<string>();
            foreach (Match match in Regex.Matches(text, "--.*?(--|$)|\"[^\"]*\"|::=|\\.\\.|[A-Za-z0-9_]+(-[A-Za-z0-9_]+)*|\\S", RegexOptions.Multiline))
            {
                if (!match.Value.StartsWith("--"))
                {
                    tokens.Add(match.Value);
                }
            }
            return tokens;
        }

        /// <summary>
        /// Reads the IMPORTS and the assignments up to END, returning the index after it.
        /// </summary>
        private static int ParseBody(List<string> tokens, int i, MibModule module)
        {
            if (i < tokens.Count && tokens[i] == "IMPORTS")
            {
                for (i++; i < tokens.Count && tokens[i] != ";"; i++)
                {
                    if (tokens[i] == "FROM" && i + 1 < tokens.Count)
                    {
                        module.Imports.Add(tokens[++i]);
                    }
                }
                i++;
            }
            while (i < tokens.Count && tokens[i] != "END")
            {
                int next;
                if (At(tokens, i + 1) == "MACRO")
                {
                    // A macro body holds assignments of its own, up to its END.
                    next = tokens.IndexOf("END", i) + 1;
                }
                else
                {
                    next = NextStart(tokens, i + 1);
                    ParseAssignment(tokens, i, next, module);
                }
                if (next <= i)
                {
                    throw new FormatException("END is missing in module " + module.Name + ".");
                }
                i = next;
            }
            return i + 1;
        }

        private static string At(List<string> tokens, int i)
        {
            return i < tokens.Count ? tokens[i] : string.Empty;
        }

        /// <summary>
        /// Finds, outside brackets, the next word that begins an assignment, or END.
        /// </summary>
        private static int NextStart(List<string> tokens, int i)
        {
            int depth = 0;
            for (; i < tokens.Count; i++)
            {
                string token = tokens[i];
                if (token == "{" || token == "(")
                {
                    depth++;
                }
                else if (token == "}" || token == ")")
                {
                    depth--;
                }
                else if (depth == 0 && (token == "END" || IsStart(tokens, i)))
                {
                    return i;
                }
            }
            return i;
        }

        /// <summary>
        /// A type assignment starts "Name ::=" (the "IDENTIFIER" of "OBJECT IDENTIFIER ::=" is no
        /// name), a value assignment "name OBJECT IDENTIFIER ::=" or "name MACRO-NAME", and a macro
        /// "NAME MACRO".
        /// </summary>
        private static bool IsStart(List<string> tokens, int i)
        {
            string token = tokens[i];
            if (!char.IsLetter(token[0]))
            {
                return false;
            }
            string next = At(tokens, i + 1);
            if (char.IsUpper(token[0]))
            {
                return (next == "::=" && (i == 0 || tokens[i - 1] != "OBJECT")) || next == "MACRO";
            }
            return Macros.Contains(next) || (next == "OBJECT" && At(tokens, i + 2) == "IDENTIFIER" && At(tokens, i + 3) == "::=");
        }

        /// <summary>
        /// Keeps a value assignment of an OID, with its DESCRIPTION and SYNTAX.
        /// </summary>
        private static void ParseAssignment(List<string> tokens, int start, int end, MibModule module)
        {
            int assign = tokens.IndexOf("::=", start, end - start);
            if (!char.IsLower(tokens[start][0]) || assign < 0 || At(tokens, assign + 1) != "{")
            {
                return;
            }
            var entry = new MibEntry { Name = tokens[start], Kind = tokens[start + 1] == "OBJECT" ? "OBJECT IDENTIFIER" : tokens[start + 1] };
            for (int i = start + 2; i < assign; i++)
            {
                if (tokens[i] == "DESCRIPTION" && entry.Description == null && tokens[i + 1].StartsWith("\""))
                {
                    entry.Description = Regex.Replace(tokens[i + 1].Trim('"'), "\\s+", " ").Trim();
                }
                else if (tokens[i] == "SYNTAX" && entry.Syntax == null)
                {
                    int syntaxEnd = i + 1;
                    int depth = 0;
                    while (syntaxEnd < assign && (depth > 0 || !Clauses.Contains(tokens[syntaxEnd])))
                    {
                        depth += tokens[syntaxEnd] == "{" || tokens[syntaxEnd] == "(" ? 1 : tokens[syntaxEnd] == "}" || tokens[syntaxEnd] == ")" ? -1 : 0;
                        syntaxEnd++;
                    }
                    entry.Syntax = string.Join(" ", tokens.Skip(i + 1).Take(syntaxEnd - i - 1))
                        .Replace("( ", "(").Replace(" )", ")").Replace(" .. ", "..").Replace(" ,", ",");
                }
            }
            for (int i = assign + 2; i < end && tokens[i] != "}"; i++)
            {
                uint number;
                if (uint.TryParse(tokens[i], out number))
                {
                    entry.Arcs.Add(new KeyValuePair<string, uint?>(null, number));
                }
                else if (At(tokens, i + 1) == "(" && uint.TryParse(At(tokens, i + 2), out number))
                {
                    // "org(3)" names the arc it adds.
                    entry.Arcs.Add(new KeyValuePair<string, uint?>(tokens[i], number));
                    i += 3;
                }
                else
                {
                    entry.Arcs.Add(new KeyValuePair<string, uint?>(tokens[i], null));
                }
            }
            module.Entries.Add(entry);
        }
    }
}
