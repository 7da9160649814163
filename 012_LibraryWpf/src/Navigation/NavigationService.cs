/*
 * Keeps a stack of navigation entries whose top is the current page, and reports pushes and back
 * steps to one registered view model. Initialize must come before navigation: until a view model
 * is set, Navigate is silently ignored and GoBack throws. Only the same instance can be released
 * through CleanInitialize.
 */
using System;
using System.Collections.Concurrent;

namespace Library.Wpf.Navigation;

public class NavigationService : INavigationService
{
    private readonly ConcurrentStack<INavigationType> _backStack = new();
    private INavigableViewModel? _navigableViewModel;

    public void Initialize(INavigableViewModel navigationViewModel)
    {
        if (_navigableViewModel != null)
        {
            throw new InvalidOperationException("NavigationService already initialized");
        }

        _navigableViewModel = navigationViewModel;
    }

    public void CleanInitialize(INavigableViewModel navigationViewModel)
    {
        if (!ReferenceEquals(_navigableViewModel, navigationViewModel))
        {
            throw new InvalidOperationException("NavigationService has different initialized value");
        }

        _navigableViewModel = null;
    }

    public INavigationType? GetCurrentNavigate()
    {
        return _backStack.TryPeek(out var navigationType) ? navigationType : null;
    }

    public void Navigate(INavigationType navigationType)
    {
        if (_navigableViewModel == null)
        {
            return;
        }

        // Navigating to an entry equal to the current top does nothing, so repeated requests
        // neither stack duplicates nor notify again.
        if (_backStack.TryPeek(out var state) && state.Equals(navigationType))
            return;

        _backStack.Push(navigationType);
        _navigableViewModel.OnNavigated(navigationType);
    }

    public void GoBack()
    {
        if (_navigableViewModel == null)
        {
            throw new InvalidOperationException("NavigationService not initialized");
        }

        // Pops the current entry and then the previous one, so the previous entry leaves the stack
        // and is handed to OnNavigatedBack.
        if (!CanGoBack() || !_backStack.TryPop(out _) || !_backStack.TryPop(out var lastNavigationType))
        {
            return;
        }

        _navigableViewModel.OnNavigatedBack(lastNavigationType);
    }

    public bool CanGoBack()
    {
        return _backStack.Count > 1;
    }

    public void CleanBackStack()
    {
        _backStack.Clear();
    }
}
