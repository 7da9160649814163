using GalaSoft.MvvmLight;

namespace Library.Logic.Filters.Impl;

/// <summary>
/// One selectable choice of a filter by marks; a selected mark lets its value through.
/// </summary>
public abstract class MarkBase<TValue> : ObservableObject
{
    private bool _isSelected;

    protected MarkBase(TValue value)
    {
        Value = value;
    }

    public TValue Value { get; }

    public bool IsSelected
    {
        get => _isSelected;
        set => Set(ref _isSelected, value);
    }
}
