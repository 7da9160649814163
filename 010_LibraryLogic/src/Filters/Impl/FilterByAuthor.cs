/*
 * Switches the author filter through FilterBase and keeps the author id that passes.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByAuthor : FilterBase, IFilterByAuthor
{
    public string AuthorId { get; private set; }

    public void FilterOnlyAuthor(string authorId)
    {
        // A different id raises FilterChanged even while the filter is already on.
        var isValueChanged = AuthorId != authorId;
        AuthorId = authorId;
        SetFilterApplied(true, isValueChanged);
    }

    public void CleanFilterOnlyAuthor() => SetFilterApplied(false);

    public void StartCleanFilterByAuthorWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByAuthorWithDelay() => CancelCleanWithDelay();
}
