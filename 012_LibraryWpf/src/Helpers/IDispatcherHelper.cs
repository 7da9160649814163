/*
 * Contract for reaching the WPF UI dispatcher, which may be null, and for queuing actions on it.
 */
using System;
using System.Windows.Threading;

namespace Library.Wpf.Helpers;

public interface IDispatcherHelper
{
    Dispatcher? UiDispatcher { get; }
    void CheckBeginInvokeOnUI(Action action);
    DispatcherOperation RunAsync(Action action);
    void Reset();
}
