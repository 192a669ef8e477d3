// Stand-in of the site's Solr search: the subset of the select query that the app sends,
// answered over the documents of data.json. Not Solr itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace RayApi
{
    public static class Solr
    {
        /// <summary>
        /// One Field:value clause; each value is a run of words, any of which may match.
        /// </summary>
        class Clause
        {
            public string Field;
            public List<string[]> Values = new List<string[]>();
            public double Boost = 1;
        }

        /// <summary>
        /// Answers q, sort, start and rows as Solr would; a query it can't read throws FormatException.
        /// </summary>
        public static JsonObject Select(JsonArray docs, string q, string sort, string start, string rows)
        {
            var clauses = q == "*:*" ? null : SplitOr(q).Select(ParseClause).ToList();
            // Each document's score is the sum of the boosts of the clauses it matches, so clauses
            // boosted 3 and 1 that both match give 4, and a document matching none is dropped;
            // Solr instead scores relevance from how often and how rarely the terms occur.
            var found = docs.Select(d => d.AsObject())
                .Select(d => (doc: d, score: clauses == null ? 1 : clauses.Where(c => Matches(d, c)).Sum(c => c.Boost)))
                .Where(x => x.score > 0)
                .ToList();

            var sortParts = (sort ?? "score desc").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var descending = sortParts.Length > 1 && sortParts[1] == "desc" ? -1 : 1;
            found = found.OrderBy(x => x, Comparer<(JsonObject doc, double score)>.Create((a, b) => descending * (sortParts[0] == "score"
                ? a.score.CompareTo(b.score)
                : Compare(a.doc[sortParts[0]], b.doc[sortParts[0]])))).ToList();

            var from = int.Parse(start ?? "0");
            var take = int.Parse(rows ?? "10");
            var page = new JsonArray(found.Skip(from).Take(take).Select(x => x.doc.DeepClone()).ToArray());
            // Only the response block is returned, while Solr also sends a responseHeader unless
            // the request asks to omit it.
            return new JsonObject
            {
                ["response"] = new JsonObject { ["numFound"] = found.Count, ["start"] = from, ["docs"] = page }
            };
        }

        /// <summary>
        /// Lower case, no accents, split on whatever is not a letter or a digit.
        /// </summary>
        public static string[] Words(string text)
        {
            var plain = new string(text.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
            return Regex.Split(plain.ToLowerInvariant(), @"[^\p{L}\p{Nd}]+").Where(w => w.Length > 0).ToArray();
        }

        /// <summary>
        /// Splits on " OR " outside quotes and parentheses; a backslash escapes the next character.
        /// </summary>
        static List<string> SplitOr(string text)
        {
            var parts = new List<string>();
            int depth = 0, begin = 0;
            var quoted = false;
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\') i++;
                else if (text[i] == '"') quoted = !quoted;
                else if (!quoted && text[i] == '(') depth++;
                else if (!quoted && text[i] == ')') depth--;
                else if (!quoted && depth == 0 && string.CompareOrdinal(text, i, " OR ", 0, 4) == 0)
                {
                    parts.Add(text.Substring(begin, i - begin));
                    begin = i + 4;
                }
            }
            parts.Add(text.Substring(begin));
            return parts.Select(p => p.Trim()).ToList();
        }

        static Clause ParseClause(string text)
        {
            var colon = text.IndexOf(':');
            if (colon < 1) throw new FormatException("Field:value expected: " + text);
            var clause = new Clause { Field = text.Substring(0, colon) };
            var value = text.Substring(colon + 1);
            var caret = value.LastIndexOf('^');
            if (caret >= 0 && value.IndexOf('"', caret) < 0 && value.IndexOf(')', caret) < 0)
            {
                clause.Boost = double.Parse(value.Substring(caret + 1), CultureInfo.InvariantCulture);
                value = value.Substring(0, caret);
            }
            var values = value.StartsWith("(") && value.EndsWith(")") ? SplitOr(value.Substring(1, value.Length - 2)) : new List<string> { value };
            foreach (var v in values)
            {
                var words = Words(v.Trim('"'));
                if (words.Length == 0) throw new FormatException("Empty value in " + text);
                clause.Values.Add(words);
            }
            return clause;
        }

        static bool Matches(JsonObject doc, Clause clause)
        {
            var texts = clause.Field == "textSearch"
                ? doc.Select(p => p.Value).SelectMany(Texts)
                : Texts(doc[clause.Field]);
            return texts.Select(Words).Any(words => clause.Values.Any(run => Contains(words, run)));
        }

        static IEnumerable<string> Texts(JsonNode node)
        {
            if (node is JsonArray array) return array.SelectMany(Texts);
            if (node is JsonValue value) return new[] { value.TryGetValue<string>(out var s) ? s : value.ToJsonString() };
            return Enumerable.Empty<string>();
        }

        static bool Contains(string[] words, string[] run)
        {
            for (var i = 0; i + run.Length <= words.Length; i++)
            {
                if (run.Select((w, j) => words[i + j] == w).All(x => x)) return true;
            }
            return false;
        }

        static int Compare(JsonNode a, JsonNode b)
        {
            if (a is JsonValue x && b is JsonValue y && x.TryGetValue<double>(out var m) && y.TryGetValue<double>(out var n)) return m.CompareTo(n);
            return string.CompareOrdinal(a?.ToString(), b?.ToString());
        }
    }
}
