namespace Library.Logic.Filters.Impl;

/// <summary>
/// State shared by the filters: FilterChanged fires only when the filter is switched or its value
/// changes. A delayed clean runs after CleanDelay unless it is cancelled or the filter is set
/// again first.
/// </summary>
public abstract class FilterBase
{
    private static readonly TimeSpan CleanDelay = TimeSpan.FromMilliseconds(500);

    private CancellationTokenSource _cleanTokenSource;

    public bool IsFilterApplied { get; private set; }

    public event EventHandler FilterChanged;

    protected void SetFilterApplied(bool isFilterApplied, bool isValueChanged = false)
    {
        CancelCleanWithDelay();

        if (IsFilterApplied == isFilterApplied && !isValueChanged)
        {
            return;
        }

        IsFilterApplied = isFilterApplied;
        FilterChanged?.Invoke(this, EventArgs.Empty);
    }

    protected void StartCleanWithDelay()
    {
        CancelCleanWithDelay();
        var token = (_cleanTokenSource = new CancellationTokenSource()).Token;
        Task.Delay(CleanDelay, token)
            .ContinueWith(_ => SetFilterApplied(false), token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    protected void CancelCleanWithDelay()
    {
        _cleanTokenSource?.Cancel();
        _cleanTokenSource = null;
    }
}
