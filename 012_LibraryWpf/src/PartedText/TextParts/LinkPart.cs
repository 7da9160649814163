/*
 * Link segment: Link holds the text after "to=", and Text holds the enclosed label.
 */
namespace Library.Wpf.PartedText.TextParts;

public class LinkPart : TextPartBase
{
    public LinkPart(string link, string text)
    {
        Link = link;
        Text = text;
    }

    public string Link { get; }
    public string Text { get; }
}
