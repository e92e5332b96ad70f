// Stands in for SQL Server's dialect: rewrites the T-SQL that the code sends into MariaDB's,
// for a server started with --sql-mode=MSSQL (which already takes [names], || and OFFSET … FETCH).
// String literals are set aside first, so no rule touches their text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Garletix.Stubs.SqlServer
{
    public static class TSql
    {
        const RegexOptions O = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline;
        // a balanced (…) group
        const string P = @"\((?>[^()]+|\((?<d>)|\)(?<-d>))*(?(d)(?!))\)";
        // one function argument, named g: no comma outside parentheses
        static string A(string g) => @"\s*(?<" + g + @">(?:[^(),]|" + P + @")+?)\s*";
        // a type as written in CAST/CONVERT: name, optional (n), (max) or (p,s)
        const string T = @"(?<t>\w+(?:\s*\(\s*\w+(?:\s*,\s*\d+)?\s*\))?)";
        // a name, bracketed or not
        const string N = @"(?:\[[^\]]+\]|\w+)";
        static Regex R(string p) => new Regex(p, O | RegexOptions.Compiled);

        static readonly Regex Literal = R(@"'(?:[^']|'')*'"), Hole = R("\u0001(\\d+)\u0001");
        static readonly Regex IsDdl = R(@"\b(CREATE|ALTER)\s+(TABLE|FUNCTION)\b");
        /// <summary>CREATE FUNCTION f(@a type, …) RETURNS type AS BEGIN RETURN expr END: MariaDB's one-statement body, parameters without '@'.</summary>
        static readonly Regex IsFunction = R(@"\bCREATE\s+FUNCTION\b"), FunctionBody = R(@"\bAS\s+BEGIN\s+(RETURN\b.*?);?\s*END\s*;?\s*$");

        /// <summary>Column types of CREATE/ALTER TABLE (and of a function's parameters). A type word is never bracketed, so a [name] is left alone.</summary>
        static readonly (Regex, string)[] Ddl =
        {
            // SQL Server generates the Guid key: MariaDB does the same with UUID()
            (R(@"\bDEFAULT\s*\(?\s*NEWID\s*\(\s*\)\s*\)?"), "DEFAULT (UUID())"),
            // nvarchar(max), varchar(max), text, ntext
            (R(@"(?<![\[\w])(n?varchar\s*\(\s*max\s*\)|n?text(?![\w\]]))"), "LONGTEXT"),
            (R(@"(?<![\[\w])(varbinary\s*\(\s*max\s*\)|image(?![\w\]]))"), "LONGBLOB"),
            // nvarchar(n) → VARCHAR(n), nchar(n) → CHAR(n) (utf8mb4 throughout)
            (R(@"(?<![\[\w])n(?=(var)?char\s*\()"), ""),
            (R(@"(?<![\[\w])bit(?![\w\]])"), "TINYINT(1)"),
            (R(@"(?<![\[\w])uniqueidentifier(?![\w\]])"), "CHAR(36)"),
            // int IDENTITY(1,1) → INT AUTO_INCREMENT
            (R(@"\bIDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)"), "AUTO_INCREMENT"),
            // datetime keeps milliseconds, as SQL Server does
            (R(@"(?<![\[\w])(datetime2|smalldatetime|datetime)(\s*\(\s*\d+\s*\))?(?![\w\]])"), "DATETIME(3)"),
            (R(@"(?<![\[\w])money(?![\w\]])"), "DECIMAL(19,4)"),
            (R(@"(?<![\[\w])float(\s*\(\s*\d+\s*\))?(?![\w\]])"), "DOUBLE"),
            (R(@"(?<![\[\w])geography(?![\w\]])"), "POINT"),
            (R(@"\b(NON)?CLUSTERED\b"), ""),
        };

        /// <summary>Constructs rewritten in place, in this order.</summary>
        static readonly (Regex, string)[] Rules =
        {
            // table hints: MariaDB reads without locks anyway
            (R(@"\s*\bWITH\s*\(\s*NOLOCK\s*\)"), " "),
            // dbo.[Table], dbo.Function(
            (R(@"(\[dbo\]|\bdbo)\s*\.\s*"), ""),
            // GETDATE()-30, GETDATE()-1.0/24: SQL Server adds or subtracts days
            (R(@"\bGETDATE\s*\(\s*\)\s*([-+])\s*(\d+(?:\.\d+)?(?:\s*/\s*\d+(?:\.\d+)?)?)(?![\w.(])"), "(NOW(3) $1 INTERVAL (($2)*86400) SECOND)"),
            (R(@"\b(GETDATE|SYSDATETIME)\s*\(\s*\)"), "NOW(3)"),
            (R(@"\bGETUTCDATE\s*\(\s*\)"), "UTC_TIMESTAMP(3)"),
            // the key that the last insert generated
            (R(@"\bSCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY\b"), "LAST_INSERT_ID()"),
            // INSERT … OUTPUT INSERTED.[id] VALUES (…) → INSERT … VALUES (…) RETURNING [id]
            (R(@"\bOUTPUT\s+INSERTED\s*\.\s*(" + N + @")\s+(.*?)\s*(;|$)"), "$2 RETURNING $1$3"),
            (R(@"\bDEFAULT\s+VALUES\b"), "VALUES ()"),
            // ORDER BY NEWID(): random order
            (R(@"\bNEWID\s*\(\s*\)"), "RAND()"),
            // same arguments, other name
            (R(@"\bISNULL\s*\("), "IFNULL("),
            (R(@"\bIIF\s*\("), "IF("),
            (R(@"\bCHARINDEX\s*\("), "LOCATE("),
            // SET x-=@a → SET x = x - @a
            (R(@"(?<x>" + N + @"(?:\s*\.\s*" + N + @")?)\s*(?<op>[-+*/])=(?!=)"), "${x} = ${x} ${op} "),
            // sum(…)/5, count(…)/2: SQL Server divides integers to an integer
            (R(@"\b((?:SUM|COUNT)\s*" + P + @")\s*/\s*(\d+)(?![\d.])"), "$1 DIV $2"),
            // '+' beside a string literal concatenates: ||
            (R("(\u0001\\d+\u0001)\\s*\\+(?!=)"), "$1 || "),
            (R("\\+\\s*(\u0001\\d+\u0001)"), " || $1"),
            // col.STDistance(geography::Point(lat,lng,srid)): metres, MariaDB's POINT is (lng lat)
            (R(@"(?<c>[\w.\[\]]+?)\s*\.\s*STDistance\s*\(\s*geography\s*::\s*Point\s*\(" + A("lat") + "," + A("lng") + @",\s*\d+\s*\)\s*\)"), "ST_Distance_Sphere(${c}, POINT(${lng}, ${lat}))"),
            (R(@"\bgeography\s*::\s*Point\s*\(" + A("lat") + "," + A("lng") + @",\s*\d+\s*\)"), "POINT(${lng}, ${lat})"),
        };

        /// <summary>SQL Server's date part names → MariaDB's unit and the format that cuts a value down to that unit.</summary>
        static readonly Dictionary<string, (string Unit, string Cut)> Parts = new[]
        {
            ("year yy yyyy", "YEAR", "%Y-01-01"), ("quarter qq q", "QUARTER", null), ("month mm m", "MONTH", "%Y-%m-01"),
            ("week wk ww", "WEEK", null), ("day dd d", "DAY", "%Y-%m-%d"), ("hour hh", "HOUR", "%Y-%m-%d %H:00:00"),
            ("minute mi n", "MINUTE", "%Y-%m-%d %H:%i:00"), ("second ss s", "SECOND", "%Y-%m-%d %H:%i:%s"), ("millisecond ms", "MICROSECOND", null),
        }.SelectMany(p => p.Item1.Split(' ').Select(k => (k, p.Item2, p.Item3)))
         .ToDictionary(p => p.Item1, p => (p.Item2, p.Item3), StringComparer.OrdinalIgnoreCase);

        /// <summary>Functions whose arguments move: applied again until nothing changes (they nest).</summary>
        static readonly (Regex, MatchEvaluator)[] Functions =
        {
            // DATEDIFF counts the unit boundaries crossed: compare both values cut down to the unit;
            // weeks start on Sunday
            (R(@"\bDATEDIFF\s*\(\s*(?<u>\w+)\s*," + A("a") + "," + A("b") + @"\)"), m =>
            {
                var p = Parts[m.Groups["u"].Value];
                string a = m.Groups["a"].Value, b = m.Groups["b"].Value;
                return p.Unit == "WEEK" ? $"((DATEDIFF({b},{a})+DAYOFWEEK({a})-DAYOFWEEK({b})) DIV 7)"
                    : $"TIMESTAMPDIFF({p.Unit},DATE_FORMAT({a},'{p.Cut}'),DATE_FORMAT({b},'{p.Cut}'))";
            }),
            // DATEADD(unit,n,d) → DATE_ADD(d, INTERVAL (n) UNIT)
            (R(@"\bDATEADD\s*\(\s*(?<u>\w+)\s*," + A("n") + "," + A("d") + @"\)"), m =>
            {
                var p = Parts[m.Groups["u"].Value];
                var n = p.Unit == "MICROSECOND" ? $"(({m.Groups["n"].Value})*1000)" : $"({m.Groups["n"].Value})";
                return $"DATE_ADD({m.Groups["d"].Value}, INTERVAL {n} {p.Unit})";
            }),
            // DATEPART(YEAR,x) → YEAR(x)
            (R(@"\bDATEPART\s*\(\s*(?<u>\w+)\s*," + A("x") + @"\)"), m => $"{Parts[m.Groups["u"].Value].Unit}({m.Groups["x"].Value})"),
            // LEN ignores trailing blanks
            (R(@"\bLEN\s*\(" + A("x") + @"\)"), m => $"CHAR_LENGTH(RTRIM({m.Groups["x"].Value}))"),
            // CONVERT(varchar(n), d, style) → DATE_FORMAT cut to n; CONVERT(type, x) → CAST(x AS type)
            (R(@"\bCONVERT\s*\(\s*" + T + @"\s*," + A("x") + @"(?:,\s*(?<s>\d+)\s*)?\)"), m =>
            {
                string t = m.Groups["t"].Value, x = m.Groups["x"].Value, s = m.Groups["s"].Value;
                if (s == "" || !Regex.IsMatch(t, @"^n?(var)?char", O)) return $"CAST({x} AS {CastType(t)})";
                var format = s switch
                {
                    "120" or "20" => "%Y-%m-%d %H:%i:%s", "121" or "21" or "126" => "%Y-%m-%d %H:%i:%s.%f",
                    "23" => "%Y-%m-%d", "111" => "%Y/%m/%d", "112" => "%Y%m%d", "102" => "%Y.%m.%d", "108" or "8" or "24" => "%H:%i:%s",
                    _ => throw new NotSupportedException("CONVERT style " + s),
                };
                var n = Regex.Match(t, @"\d+").Value;
                return n == "" ? $"DATE_FORMAT({x},'{format}')" : $"LEFT(DATE_FORMAT({x},'{format}'),{n})";
            }),
            // CAST(x AS VARCHAR(50)) → CAST(x AS CHAR(50)), numeric(11,2) → DECIMAL(11,2)
            (R(@"\bCAST\s*\((?<x>(?:[^()]|" + P + @")+?)\s+AS\s+" + T + @"\s*\)"), m => $"CAST({m.Groups["x"].Value} AS {CastType(m.Groups["t"].Value)})"),
        };

        /// <summary>A T-SQL type as MariaDB's CAST names it (the result is left as it is by a second pass).</summary>
        static string CastType(string t)
        {
            var m = Regex.Match(t, @"^(\w+)\s*(?:\(\s*(\w+)(?:\s*,\s*(\d+))?\s*\))?$", O);
            string name = m.Groups[1].Value.ToLowerInvariant(), n = m.Groups[2].Value, s = m.Groups[3].Value;
            switch (name)
            {
                case "varchar": case "nvarchar": case "char": case "nchar":
                    return n == "" || n.Equals("max", StringComparison.OrdinalIgnoreCase) ? "CHAR" : $"CHAR({n})";
                case "int": case "bigint": case "smallint": case "tinyint": return "SIGNED";
                case "bit": return "UNSIGNED";
                case "decimal": case "numeric": return n == "" ? "DECIMAL(18,0)" : $"DECIMAL({n},{(s == "" ? "0" : s)})";
                case "money": return "DECIMAL(19,4)";
                case "float": case "real": return "DOUBLE";
                case "datetime": case "datetime2": case "smalldatetime": return "DATETIME(3)";
                case "uniqueidentifier": return "CHAR(36)";
                default: return t;
            }
        }

        /// <summary>SELECT [DISTINCT] TOP n … → SELECT [DISTINCT] … LIMIT n.</summary>
        static readonly Regex Top = R(@"\bSELECT(?<dist>\s+DISTINCT)?\s+TOP\b\s*(?:\(\s*(?<n>[^()]+?)\s*\)|(?<n>@?\w+))(?<pct>\s+PERCENT)?\s*");
        static readonly Regex InOpen = R(@"\bIN\s*\(\s*$");

        /// <summary>SELECT expr, * FROM t [a]: MariaDB takes a bare * only first, so name the table: a.*</summary>
        static readonly Regex StarNotFirst = R(@",\s*\*\s*FROM\s+(?<t>" + N + @"(?:\s*\.\s*" + N + @")?)(?:\s+(?:AS\s+)?(?!(?:WHERE|ORDER|GROUP|INNER|LEFT|RIGHT|FULL|CROSS|JOIN|ON|UNION|HAVING|OFFSET|LIMIT)\b)(?<a>" + N + "))?");

        public static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            var literals = new List<string>();
            var s = Literal.Replace(sql, m => { literals.Add(m.Value); return "\u0001" + (literals.Count - 1) + "\u0001"; });
            if (IsDdl.IsMatch(s)) foreach (var (re, to) in Ddl) s = re.Replace(s, to);
            if (IsFunction.IsMatch(s)) s = FunctionBody.Replace(s, "$1").Replace("@", "");
            foreach (var (re, to) in Rules) s = re.Replace(s, to);
            for (string before = null; before != s;)
            {
                before = s;
                foreach (var (re, to) in Functions) s = re.Replace(s, to);
            }
            s = StarNotFirst.Replace(s, m =>
            {
                var alias = m.Groups["a"].Success ? m.Groups["a"].Value : m.Groups["t"].Value;
                return $", {alias}.* FROM {m.Groups["t"].Value}{(m.Groups["a"].Success ? " " + m.Groups["a"].Value : "")}";
            });
            s = RewriteTop(s);
            return Hole.Replace(s, m => literals[int.Parse(m.Groups[1].Value)]);
        }

        /// <summary>LIMIT goes at the end of that SELECT: before the ')' that closes its sub-query, a ';', or the end.
        /// TOP 100 PERCENT is dropped. MariaDB refuses LIMIT in IN (SELECT …): that one becomes IN (SELECT * FROM (… LIMIT n) t).</summary>
        static string RewriteTop(string s)
        {
            var matches = Top.Matches(s);
            for (int i = matches.Count - 1; i >= 0; i--)
            {
                var m = matches[i];
                int start = m.Index + m.Length, end = start;
                for (int depth = 0; end < s.Length; end++)
                {
                    char c = s[end];
                    if (c == '(') depth++;
                    else if (c == ')' && depth-- == 0) break;
                    else if (c == ';' && depth == 0) break;
                }
                var select = "SELECT" + m.Groups["dist"].Value + " " + s.Substring(start, end - start).TrimEnd();
                if (!m.Groups["pct"].Success)
                {
                    select += " LIMIT " + m.Groups["n"].Value;
                    if (InOpen.IsMatch(s.Substring(0, m.Index))) select = $"SELECT * FROM ({select}) AS top_{i}";
                }
                s = s.Substring(0, m.Index) + select + s.Substring(end);
            }
            return s;
        }
    }
}
