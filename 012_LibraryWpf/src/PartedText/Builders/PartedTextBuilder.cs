/*
 * Splits text into plain segments and tag-enclosed segments. Segments of the form <link
 * to=...>...</link> become LinkPart; everything else, including other tags, becomes TextPart. The
 * sequence is deferred, so each enumeration reruns the regex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Library.Infrastructure.Extensions;
using Library.Wpf.PartedText.TextParts;

namespace Library.Wpf.PartedText.Builders;

public class PartedTextBuilder : IPartedTextBuilder
{
    public IEnumerable<TextPartBase> Build(string text)
    {
        return GetParts(text).Select(ParsePart);
    }

    private static IEnumerable<string> GetParts(string text)
    {
        // The lazy pattern pairs each opening tag with the nearest closing tag; without
        // Singleline, a tag spanning a line break is left as plain text.
        string[] matches = Regex.Matches(text, "<.*?>.*?</.*?>").Cast<Match>().Select(m => m.Value).ToArray();
        int fromIndex = 0;
        foreach (string tag in matches)
        {
            int toIndex = text.IndexOf(tag, fromIndex, StringComparison.Ordinal);
            if (toIndex != fromIndex)
            {
                yield return text.Substring(fromIndex, toIndex - fromIndex);
            }

            yield return tag;
            fromIndex = toIndex + tag.Length;
        }

        // Text between matches is yielded as is, but the remainder is yielded only when
        // IsSignificant accepts it.
        string tail = text.Substring(fromIndex);
        if (tail.IsSignificant())
        {
            yield return tail;
        }
    }

    private static TextPartBase ParsePart(string part)
    {
        if (part.StartsWith("<link", StringComparison.OrdinalIgnoreCase))
        {
            Match match = Regex.Match(part, @"<link\s*to\s*=\s*(?<Link>.*?)>(?<Text>.*?)</link>", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                return new TextParts.LinkPart(match.Groups["Link"].Value, match.Groups["Text"].Value);
            }
        }

        return new TextPart(part);
    }
}
