// Stand-in for Microsoft SQL Server, used to run AccWin here: turns the T-SQL that AccWin sends (and its
// schema file) into SQLite statements. Only the forms the project's SQL uses are translated.
using System.Text.RegularExpressions;

static class Sql
{
    const RegexOptions I = RegexOptions.IgnoreCase;

    static readonly (Regex, string)[] Rules =
    [
        (new(@"\bWITH\s*\(\s*NOLOCK\s*\)", I), ""),
        (new(@"\[?\bdbo\]?\.", I), ""),
        (new(@"\bN'", I), "'"),
        (new(@"\bINSERT\s+(?!INTO\b)", I), "INSERT INTO "),
        (new(@"\bSCOPE_IDENTITY\s*\(\s*\)", I), "last_insert_rowid()"),
        (new(@"\b(BIG)?INT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s+PRIMARY\s+KEY", I), "INTEGER PRIMARY KEY AUTOINCREMENT"),
    ];

    // The statements of a batch, translated, one by one so that each gets its own row count.
    // SET options (NOCOUNT, ANSI_NULLS...) have no SQLite counterpart and are dropped.
    public static IEnumerable<string> Statements(string batch)
    {
        foreach (var st in Split(Rules.Aggregate(batch, (t, r) => r.Item1.Replace(t, r.Item2))))
            if (st.Trim().Length > 0 && Verb(st) != "SET") yield return st;
    }

    public static string Verb(string st) => Regex.Match(st, @"^\s*(\w*)").Groups[1].Value.ToUpperInvariant();

    // Splits on semicolons outside quotes, brackets and -- comments.
    static List<string> Split(string sql)
    {
        var list = new List<string>();
        int start = 0;
        char close = '\0';
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (close != '\0') { if (c == close) close = '\0'; }
            else if (c is '\'' or '"') close = c;
            else if (c == '[') close = ']';
            else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-') close = '\n';
            else if (c == ';') { list.Add(sql[start..i]); start = i + 1; }
        }
        list.Add(sql[start..]);
        return list;
    }
}
