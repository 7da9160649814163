/*
 * Display model for one news item, built by the news provider from a service entry. It carries the
 * absolute image URL, the description split into text parts in two languages, the flags used for
 * ordering and filtering, and buttons whose text already has user placeholders filled in.
 */
using System.Collections.Generic;
using Library.Domain.DTO;
using Library.Wpf.PartedText;

namespace Library.Logic.News;

public class NewsInfo
{
    public NewsInfo(
        int index,
        string image,
        NewsDestinationType destination,
        IReadOnlyCollection<TextPartBase> description,
        IReadOnlyCollection<TextPartBase> englishDescription,
        bool isCritical,
        bool isMaintenance,
        int delay,
        bool isShowOnExit,
        ICollection<NewsButtonInfo> buttons)
    {
        Index = index;
        Image = image;
        Destination = destination;
        Description = description;
        EnglishDescription = englishDescription;
        IsCritical = isCritical;
        IsMaintenance = isMaintenance;
        Delay = delay;
        IsShowOnExit = isShowOnExit;
        Buttons = buttons;
    }

    public int Index { get; }
    public string Image { get; }
    public NewsDestinationType Destination { get; }
    public IReadOnlyCollection<TextPartBase> Description { get; }
    public IReadOnlyCollection<TextPartBase> EnglishDescription { get; }
    public bool IsCritical { get; }
    public bool IsMaintenance { get; }
    /// <summary>
    /// Delay is the only property with a setter, so it can be adjusted after construction.
    /// </summary>
    public int Delay { get; set; }
    public bool IsShowOnExit { get; }
    /// <summary>
    /// Stores the collection passed in, typed as a mutable ICollection.
    /// </summary>
    public ICollection<NewsButtonInfo> Buttons { get; }
}
