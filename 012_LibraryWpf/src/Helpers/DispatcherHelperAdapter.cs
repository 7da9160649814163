/*
 * Exposes the static MvvmLight DispatcherHelper through the IDispatcherHelper interface,
 * forwarding each member unchanged so callers can depend on an instance.
 */
using System;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Threading;

namespace Library.Wpf.Helpers;

public class DispatcherHelperAdapter : IDispatcherHelper
{
    public DispatcherHelperAdapter()
    {
        // Captures the calling thread's dispatcher, so construct this on the UI thread.
        DispatcherHelper.Initialize();
    }

    public Dispatcher? UiDispatcher => DispatcherHelper.UIDispatcher;

    public void CheckBeginInvokeOnUI(Action action)
    {
        DispatcherHelper.CheckBeginInvokeOnUI(action);
    }

    public DispatcherOperation RunAsync(Action action)
    {
        return DispatcherHelper.RunAsync(action);
    }

    public void Reset()
    {
        DispatcherHelper.Reset();
    }
}
