/*
 * Holds one mark per value, subscribes to each mark's property changes, and turns selection
 * changes into FilterChanged. Subclasses supply the values through SetMarks. The delayed deselect
 * runs DeselectAll after half a second unless a cancel, a manual selection change or a new start
 * comes first.
 */
namespace Library.Logic.Filters.Impl;

/// <summary>
/// A filter by marks is applied while any mark is selected. Replacing the marks keeps the
/// selection of the values that stay; FilterChanged fires when the selection changes.
/// </summary>
public abstract class MarksFilterBase<TMark, TValue> where TMark : MarkBase<TValue>
{
    private static readonly TimeSpan DeselectDelay = TimeSpan.FromMilliseconds(500);

    private readonly Func<TValue, TMark> _createMark;
    private CancellationTokenSource _deselectTokenSource;
    /// <summary>
    /// Set while DeselectAll clears the marks, so the per-mark handler stays silent and the whole
    /// batch raises a single FilterChanged.
    /// </summary>
    private bool _isSelectionChanging;

    protected MarksFilterBase(Func<TValue, TMark> createMark)
    {
        _createMark = createMark;
    }

    protected IReadOnlyCollection<TMark> Marks { get; private set; } = Array.Empty<TMark>();

    public event EventHandler FilterChanged;

    protected event EventHandler MarksChanged;

    public Task<bool> IsFilterAppliedAsync() => Task.FromResult(Marks.Any(mark => mark.IsSelected));

    protected IReadOnlyCollection<TValue> GetSelectedValues() => Marks.Where(mark => mark.IsSelected).Select(mark => mark.Value).ToArray();

    protected void SetMarks(IEnumerable<TValue> values)
    {
        // Read before the old marks are dropped, so the new marks inherit their selection by
        // value.
        var selectedValues = GetSelectedValues();
        foreach (var mark in Marks)
        {
            // Unsubscribing keeps discarded marks from raising FilterChanged later.
            mark.PropertyChanged -= OnMarkPropertyChanged;
        }

        Marks = values.Select(value =>
        {
            var mark = _createMark(value);
            // IsSelected is set before the handler is subscribed, so restoring a selection raises
            // no per-mark FilterChanged.
            mark.IsSelected = selectedValues.Contains(value);
            mark.PropertyChanged += OnMarkPropertyChanged;
            return mark;
        }).ToArray();

        MarksChanged?.Invoke(this, EventArgs.Empty);
        // Only the count is compared: for example, two selected values with one of them missing
        // from the new list give 2 against 1 and raise FilterChanged.
        if (selectedValues.Count != GetSelectedValues().Count)
        {
            FilterChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    protected void DeselectAll()
    {
        CancelDeselectWithDelay();
        var selectedMarks = Marks.Where(mark => mark.IsSelected).ToArray();
        if (!selectedMarks.Any())
        {
            return;
        }

        _isSelectionChanging = true;
        foreach (var mark in selectedMarks)
        {
            mark.IsSelected = false;
        }

        _isSelectionChanging = false;
        FilterChanged?.Invoke(this, EventArgs.Empty);
    }

    protected void StartDeselectWithDelay()
    {
        CancelDeselectWithDelay();
        // The continuation calls DeselectAll on a thread-pool thread, so FilterChanged may be
        // raised from there.
        var token = (_deselectTokenSource = new CancellationTokenSource()).Token;
        Task.Delay(DeselectDelay, token)
            .ContinueWith(_ => DeselectAll(), token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    protected void CancelDeselectWithDelay()
    {
        _deselectTokenSource?.Cancel();
        _deselectTokenSource = null;
    }

    private void OnMarkPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (_isSelectionChanging || e.PropertyName != nameof(MarkBase<TValue>.IsSelected))
        {
            return;
        }

        // A manual selection change withdraws a pending delayed deselect before it notifies.
        CancelDeselectWithDelay();
        FilterChanged?.Invoke(this, EventArgs.Empty);
    }
}
