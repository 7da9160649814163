/*
 * Immutable label and target link for one button shown with a news item.
 */
namespace Library.Logic.News;

public class NewsButtonInfo
{
    public NewsButtonInfo(string text, string uri)
    {
        Text = text;
        Uri = uri;
    }

    public string Text { get; }
    public string Uri { get; }
}
