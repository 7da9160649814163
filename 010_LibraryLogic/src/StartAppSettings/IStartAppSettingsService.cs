/*
 * Three read-only start flags, each paired with a parameterless setter-style method; no method
 * here clears them.
 */
namespace Library.Logic.StartAppSettings
{
    public interface IStartAppSettingsService
    {
        bool IsMinimizedOnStart { get; }
        bool IsStartupNewsDisabled { get; }
        bool IsRestoreMaximizedDisabled { get; }
        void MinimizedOnStart();
        void DisableStartupNews();
        void DisableRestoreMaximized();
    }
}
