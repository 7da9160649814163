namespace Library.Wpf.Navigation;

/// <summary>
/// The view model that shows the targets NavigationService navigates to.
/// </summary>
public interface INavigableViewModel
{
    void OnNavigated(INavigationType navigationType);
    void OnNavigatedBack(INavigationType navigationType);
}
