// Stand-in for WMI (System.Management), which this machine lacks: only what the tools call.
// Queries of the form SELECT * FROM Class [WHERE Prop = literal [AND Prop = literal]...] are
// answered from the XML repository file that the environment variable WMI_REPOSITORY names:
// each element under its root is one instance, its name the class, its attributes the properties.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message, Exception inner = null) : base(message, inner) { }
    }

    static class Repository
    {
        public static IEnumerable<XElement> Instances(string className)
        {
            string file = Environment.GetEnvironmentVariable("WMI_REPOSITORY");
            if (string.IsNullOrEmpty(file)) throw new ManagementException("WMI_REPOSITORY is not set");
            XDocument document;
            try { document = XDocument.Load(file); }
            catch (Exception e) { throw new ManagementException("Cannot read the WMI repository: " + e.Message, e); }
            return document.Root.Elements().Where(e => Same(e.Name.LocalName, className));
        }

        public static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        // Each named property must hold the value; like WQL, the comparison ignores case.
        public static bool Matches(XElement instance, IEnumerable<KeyValuePair<string, string>> conditions) =>
            conditions.All(c => instance.Attributes().Any(a => Same(a.Name.LocalName, c.Key) && Same(a.Value, c.Value)));

        public static string Unescape(string text) => Regex.Replace(text, @"\\(.)", "$1");
    }

    public class ManagementObjectSearcher
    {
        // A word, a quoted literal with backslash escapes, or * and =.
        static readonly Regex Token = new Regex(@"\G\s*(?:(?<w>\w+)|'(?<s>(?:\\.|[^'\\])*)'|[*=])\s*");
        readonly string scope, query;

        public ManagementObjectSearcher(string scope, string query)
        {
            this.scope = scope;
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            if (!Repository.Same(scope, @"root\CIMV2")) throw new ManagementException("Invalid namespace " + scope);
            // Literals keep a leading quote, so that no literal passes for a keyword or a name.
            var tokens = new List<string>();
            int position = 0;
            for (Match m; position < query.Length && (m = Token.Match(query, position)).Success; position += m.Length)
            {
                tokens.Add(m.Groups["s"].Success ? "'" + Repository.Unescape(m.Groups["s"].Value) : m.Value.Trim());
            }
            bool Is(int i, string word) => i < tokens.Count && Repository.Same(tokens[i], word);
            bool IsName(int i) => i < tokens.Count && Regex.IsMatch(tokens[i], @"^\w+$");
            var invalid = new ManagementException("Invalid query: " + query);
            if (position < query.Length || !Is(0, "SELECT") || !Is(1, "*") || !Is(2, "FROM") || !IsName(3)) throw invalid;
            var conditions = new List<KeyValuePair<string, string>>();
            for (int i = 4; i < tokens.Count; i += 4)
            {
                if (!Is(i, i == 4 ? "WHERE" : "AND") || !IsName(i + 1) || !Is(i + 2, "=")) throw invalid;
                if (!Is(i + 3, "TRUE") && !Is(i + 3, "FALSE") && !(i + 3 < tokens.Count && tokens[i + 3].StartsWith("'"))) throw invalid;
                conditions.Add(new KeyValuePair<string, string>(tokens[i + 1], tokens[i + 3].TrimStart('\'')));
            }
            return new ManagementObjectCollection(Repository.Instances(tokens[3])
                .Where(e => Repository.Matches(e, conditions)).Select(e => new ManagementObject(e)).ToList());
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects) => this.objects = objects;

        public int Count => objects.Count;

        public IEnumerator GetEnumerator() => objects.GetEnumerator();
    }

    public class ManagementObject
    {
        // [\\server\namespace:]Class.Key="value",Key2="value"
        static readonly Regex PathPattern = new Regex(@"^(?:\\\\[^\\]+\\[^:]*:)?(?<class>\w+)\.(?:(?<key>\w+)=""(?<value>(?:\\.|[^""\\])*)""(?:,|$))+$");
        readonly string path;
        XElement instance;

        public ManagementObject(string path) => this.path = path;

        internal ManagementObject(XElement instance) => this.instance = instance;

        public object this[string propertyName]
        {
            get
            {
                instance ??= Bind();
                var property = instance.Attributes().FirstOrDefault(a => Repository.Same(a.Name.LocalName, propertyName));
                return property?.Value ?? throw new ManagementException("Not found: " + propertyName);
            }
        }

        // Binds to the instance of the path's class whose keys hold the path's values.
        XElement Bind()
        {
            Match m = PathPattern.Match(path ?? "");
            if (!m.Success) throw new ManagementException("Invalid object path: " + path);
            var values = m.Groups["value"].Captures;
            var keys = m.Groups["key"].Captures.Select((c, i) => new KeyValuePair<string, string>(c.Value, Repository.Unescape(values[i].Value)));
            return Repository.Instances(m.Groups["class"].Value).FirstOrDefault(e => Repository.Matches(e, keys))
                ?? throw new ManagementException("Not found: " + path);
        }
    }
}
