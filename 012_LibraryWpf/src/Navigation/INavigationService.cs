/*
 * Contract for moving a navigable view model between navigation targets with a back stack, taking
 * the view model through Initialize or CleanInitialize.
 */
namespace Library.Wpf.Navigation;

public interface INavigationService
{
    void Initialize(INavigableViewModel navigationViewModel);
    void CleanInitialize(INavigableViewModel navigationViewModel);
    INavigationType? GetCurrentNavigate();
    void Navigate(INavigationType navigationType);
    void GoBack();
    bool CanGoBack();
    void CleanBackStack();
}
