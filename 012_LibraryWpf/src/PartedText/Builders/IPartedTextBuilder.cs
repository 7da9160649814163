/*
 * Contract for splitting a text into a sequence of text parts.
 */
using System.Collections.Generic;

namespace Library.Wpf.PartedText.Builders;

public interface IPartedTextBuilder
{
    IEnumerable<TextPartBase> Build(string text);
}
