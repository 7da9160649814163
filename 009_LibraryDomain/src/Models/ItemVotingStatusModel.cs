/*
 * Tracks like and dislike counts and the vote direction for one item, notifying bound views when
 * they change. ItemId is set only by the constructor and has no setter, so each instance stays
 * tied to one item.
 */
using GalaSoft.MvvmLight;
using Library.Domain.Enums;

namespace Library.Domain.Models;

public class ItemVotingStatusModel : ObservableObject
{
    public string ItemId { get; }

    private int _likes;
    public int Likes
    {
        get => _likes;
        set => Set(ref _likes, value);
    }

    private int _dislikes;
    public int Dislikes
    {
        get => _dislikes;
        set => Set(ref _dislikes, value);
    }

    private ItemVoteDirection _direction;
    public ItemVoteDirection Direction
    {
        get => _direction;
        set => Set(ref _direction, value);
    }

    public ItemVotingStatusModel(string itemId)
    {
        ItemId = itemId;
    }
}
