/*
 * Groups built news items by display type: modal, popup and horizontal, each keeping the order the
 * provider sorted them in.
 */
namespace Library.Logic.News;

public class TypedNewsInfo
{
    public TypedNewsInfo(NewsInfo[] modalNewsInfos, NewsInfo[] popupNewsInfos, NewsInfo[] horizontalNewsInfos)
    {
        ModalNewsInfos = modalNewsInfos;
        PopupNewsInfos = popupNewsInfos;
        HorizontalNewsInfos = horizontalNewsInfos;
    }

    public NewsInfo[] ModalNewsInfos { get; }
    public NewsInfo[] PopupNewsInfos { get; }
    public NewsInfo[] HorizontalNewsInfos { get; }
}
