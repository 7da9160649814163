using System;

namespace Library.Logic.Filters
{
    /// <summary>
    /// Contract for the author filter: only items created by AuthorId pass.
    /// </summary>
    public interface IFilterByAuthor
    {
        bool IsFilterApplied { get; }
        string AuthorId { get; }
        event EventHandler FilterChanged;
        void FilterOnlyAuthor(string authorId);
        void CleanFilterOnlyAuthor();
        void StartCleanFilterByAuthorWithDelay();
        void CancelCleanFilterByAuthorWithDelay();
    }
}
