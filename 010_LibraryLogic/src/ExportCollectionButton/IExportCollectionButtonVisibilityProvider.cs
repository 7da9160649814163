namespace Library.Logic.ExportCollectionButton;

/// <summary>
/// Visibility of the export-collection button; VisibleChanged fires only on a real change.
/// </summary>
public interface IExportCollectionButtonVisibilityProvider
{
    bool IsVisible { get; }
    event EventHandler VisibleChanged;
    Task VisibleAsync();
    Task CollapseAsync();
}
