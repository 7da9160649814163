/*
 * Keeps one visibility flag that two async methods switch on and off, raising VisibleChanged only
 * when the flag actually flips. Both methods take the same AsyncLock, so concurrent calls run one
 * at a time and cannot both pass the early-return check.
 */
using Nito.AsyncEx;

namespace Library.Logic.ExportCollectionButton;

public class ExportCollectionButtonVisibilityProvider : IExportCollectionButtonVisibilityProvider
{
    public Boolean IsVisible { get; private set; }

    public async Task VisibleAsync()
    {
        using (await this._asyncLock.LockAsync().ConfigureAwait(false))
        {
            if (this.IsVisible)
            {
                return;
            }

            this.IsVisible = true;
            // The event is raised while the lock is still held, so no other call can change the
            // flag before subscribers run.
            this.VisibleChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public async Task CollapseAsync()
    {
        using (await this._asyncLock.LockAsync().ConfigureAwait(false))
        {
            if (!this.IsVisible)
            {
                return;
            }

            this.IsVisible = false;
            this.VisibleChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public event EventHandler VisibleChanged;
    
    private readonly AsyncLock _asyncLock = new();
}
