// SQL Server stand-in for this project (TDS over PostgreSQL), not SQL Server.
// T-SQL to PostgreSQL: a small tokenizer (string literals, quoted names and comments pass as they
// are) and every rewrite rule of the stand-in, in Emit. No parser: only the forms this project's
// SQL uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn;

enum K { Space, Comment, Str, Quoted, Word, Sym }

readonly record struct Tok(K Kind, string Text);

/// <summary>One PostgreSQL statement; Params[i] is the T-SQL name (lower case, no @) of $(i+1).</summary>
sealed class Statement
{
    public string Sql = "";
    public readonly List<string> Params = [];
}

static class TSql
{
    // convert(varchar, date, style) -> to_char(date, format)
    static readonly Dictionary<string, string> DateStyles = new() { ["106"] = "DD Mon YYYY", ["113"] = "DD Mon YYYY HH24:MI:SS:MS" };

    // PostgreSQL's names for unnamed expressions and for functions the rewriting brings in: SQL Server leaves these unnamed
    static readonly HashSet<string> Unnamed = ["?column?", "localtimestamp", "to_char", "coalesce"];

    public static List<Tok> Lex(string s)
    {
        var t = new List<Tok>();
        char At(int j) => j < s.Length ? s[j] : '\0';
        for (int i = 0; i < s.Length;)
        {
            char c = s[i];
            int st = i;
            K kind = K.Sym;
            if (char.IsWhiteSpace(c))
                for (kind = K.Space; i < s.Length && char.IsWhiteSpace(s[i]); i++) { }
            else if (c == '-' && At(i + 1) == '-')
                for (kind = K.Comment; i < s.Length && s[i] != '\n'; i++) { }
            else if (c == '/' && At(i + 1) == '*')
                (kind, i) = (K.Comment, s.IndexOf("*/", i + 2, StringComparison.Ordinal) is int e && e >= 0 ? e + 2 : s.Length);
            else if (c is '\'' or '"' || (c is 'N' or 'n' && At(i + 1) == '\''))
            {
                if (c is 'N' or 'n') st = ++i; // N'...' is '...'
                char q = s[i++];
                kind = q == '"' ? K.Quoted : K.Str;
                while (i < s.Length)
                    if (s[i] == q && At(i + 1) == q) i += 2;
                    else if (s[i++] == q) break;
            }
            else if (c == '[')
            {
                // [name] -> name, unquoted so that PostgreSQL folds its case as it did the tables' names
                int e = s.IndexOf(']', i) is int f && f >= 0 ? f : s.Length - 1;
                string name = s[(i + 1)..e];
                bool plain = name.Length > 0 && !char.IsDigit(name[0]) && name.All(ch => char.IsLetterOrDigit(ch) || ch == '_');
                t.Add(plain ? new(K.Word, name) : new(K.Quoted, "\"" + name.Replace("\"", "\"\"") + "\""));
                i = e + 1;
                continue;
            }
            else if (char.IsLetterOrDigit(c) || c is '_' or '@' or '#')
                for (kind = K.Word; i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] is '_' or '@' or '#' or '$' || (s[i] == '.' && char.IsDigit(c))); i++) { }
            else
                i += new[] { "<>", "<=", ">=", "!=", "::", "=>", "||" }.Any(o => string.CompareOrdinal(s, i, o, 0, 2) == 0) ? 2 : 1;
            t.Add(new(kind, s[st..i]));
        }
        return t;
    }

    /// <summary>The T-SQL text as PostgreSQL statements (split at top-level semicolons).</summary>
    public static List<Statement> Rewrite(string sql)
    {
        var toks = Lex(sql);
        var list = new List<Statement>();
        for (int i = 0, start = 0, depth = 0; i <= toks.Count; i++)
        {
            string x = i < toks.Count && toks[i].Kind == K.Sym ? toks[i].Text : null;
            depth += x == "(" ? 1 : x == ")" ? -1 : 0;
            if (i < toks.Count && (x != ";" || depth != 0)) continue;
            if (toks.Skip(start).Take(i - start).Any(k => k.Kind is not (K.Space or K.Comment)))
            {
                var st = new Statement();
                st.Sql = Emit(toks, start, i, st);
                list.Add(st);
            }
            start = i + 1;
        }
        return list;
    }

    /// <summary>The first spelling of each name in a text (case-insensitive), for result column names.</summary>
    public static Dictionary<string, string> Names(string text)
    {
        var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string prev = null;
        foreach (var t in Lex(text ?? ""))
        {
            if (t.Kind == K.Word && t.Text[0] != '@') d.TryAdd(t.Text, t.Text);
            else if (t.Kind == K.Quoted || (t.Kind == K.Str && prev == "as")) d.TryAdd(Unquote(t.Text), Unquote(t.Text));
            if (t.Kind is not (K.Space or K.Comment)) prev = t.Text.ToLowerInvariant();
        }
        return d;
    }

    /// <summary>A result column's name: as the SQL text spelled it, else PostgreSQL's.</summary>
    public static string ColumnName(string pgName, Dictionary<string, string> names) =>
        names.TryGetValue(pgName, out var spelled) ? spelled : Unnamed.Contains(pgName) ? "" : pgName;

    static string Unquote(string q) => q[1..^1].Replace(q[..1] + q[..1], q[..1]);

    static int Next(List<Tok> t, int i, int to)
    {
        for (i++; i < to && t[i].Kind is K.Space or K.Comment; i++) { }
        return i;
    }

    static string Prev(List<Tok> t, int i, int from)
    {
        for (i--; i >= from && t[i].Kind is K.Space or K.Comment; i--) { }
        return i >= from ? t[i].Text.ToLowerInvariant() : null;
    }

    static bool Is(List<Tok> t, int i, int to, string sym) => i < to && t[i].Kind == K.Sym && t[i].Text == sym;

    /// <summary>Index of the parenthesis closing the one at open.</summary>
    static int Close(List<Tok> t, int open, int to)
    {
        for (int i = open, depth = 0; i < to; i++)
            if ((depth += Is(t, i, to, "(") ? 1 : Is(t, i, to, ")") ? -1 : 0) == 0) return i;
        return to - 1;
    }

    /// <summary>Every rewrite rule, applied to the tokens [from, to).</summary>
    static string Emit(List<Tok> t, int from, int to, Statement st)
    {
        var sb = new StringBuilder();
        var limits = new Stack<string>([null]); // TOP n of the select at each parenthesis depth
        for (int i = from; i < to; i++)
        {
            var tok = t[i];
            string w = tok.Kind == K.Word ? tok.Text.ToLowerInvariant() : null, prev = Prev(t, i, from);
            int n = Next(t, i, to);
            bool call = Is(t, n, to, "(");
            if (Is(t, i, to, "(")) { limits.Push(null); sb.Append('('); }
            else if (Is(t, i, to, ")")) sb.Append(limits.Count > 1 && limits.Pop() is string limit ? " LIMIT " + limit + ")" : ")");
            else if (w == "top" && prev is "select" or "distinct" or "all")
            {
                // select [distinct] top n ...  ->  select [distinct] ... LIMIT n
                i = call ? Close(t, n, to) : n;
                limits.Pop();
                limits.Push(call ? Emit(t, n + 1, i, st) : t[n].Text);
            }
            else if (w == "convert" && call)
            {
                // convert(type, x[, style]) -> cast(x as type), or to_char(x, format) for a style
                int close = Close(t, n, to);
                var args = new List<string>();
                for (int a = n + 1, j = n + 1; j <= close; j++)
                    if (j == close || Is(t, j, to, ",")) { args.Add(j == a ? "" : Emit(t, a, j, st).Trim()); a = j + 1; }
                    else if (Is(t, j, to, "(")) j = Close(t, j, to);
                string expr = args.Count > 1 ? args[1] : "";
                sb.Append(args.Count > 2 && DateStyles.TryGetValue(args[2], out var fmt) ? $"to_char({expr},'{fmt}')" : $"cast({expr} as {args[0]})");
                i = close;
            }
            else if (w == "getdate" && call) { sb.Append("localtimestamp"); i = Close(t, n, to); }
            else if (w == "isnull" && call) sb.Append("coalesce");
            else if (tok.Kind == K.Str && prev == "as") // as 'alias' -> as "alias"
                sb.Append('"').Append(Unquote(tok.Text).Replace("\"", "\"\"")).Append('"');
            else if (w != null && w.StartsWith('@') && !w.StartsWith("@@"))
            {
                if (!st.Params.Contains(w[1..])) st.Params.Add(w[1..]); // @name -> $n
                sb.Append('$').Append(st.Params.IndexOf(w[1..]) + 1);
            }
            else sb.Append(tok.Text);
        }
        while (limits.Count > 0)
            if (limits.Pop() is string limit) sb.Append(" LIMIT ").Append(limit);
        return sb.ToString();
    }
}
