/*
 * Detects whether another instance already created a named mutex, and relays a later instance's
 * command-line arguments to the first one over .NET Remoting IPC. The constructor claims the mutex
 * and sets IsFirstInstance. The first instance then calls CreateInstance to publish a remote
 * service. A later instance calls SendArgsToFirstInstance, whose URI matches the port name and
 * object name published there. Dispose, reached directly or through
 * CleanupSingleInstanceProviderMessage, releases the messenger registration, the server channel
 * and the mutex.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;

namespace Library.Wpf.Utils;

public class SingleInstanceProvider : IDisposable
{
    private readonly object _lockObject = new();
    private readonly IMessenger _messenger;
    public string ApplicationKey { get; }

    private bool _isDisposed;
    public bool IsFirstInstance { get; }
    private IpcServerChannel? _channel;
    private Mutex? _singleInstanceMutex;

    public SingleInstanceProvider(IMessenger messenger, string applicationKey)
    {
        _messenger = messenger;

        ApplicationKey = applicationKey;
        messenger.Register<CleanupSingleInstanceProviderMessage>(this, OnCleanupSingleInstanceProvider);

        // Requests initial ownership; createdNew is true only when no mutex with this name
        // existed, which marks the first instance.
        _singleInstanceMutex = new Mutex(true, ApplicationKey, out var createdNew);
        IsFirstInstance = createdNew;
    }

    public void CreateInstance(Action? runApplication, Action<string[]?>? receiveArgsFromSecondInstance)
    {
        BinaryServerFormatterSinkProvider serverProvider = new()
        {
            TypeFilterLevel = TypeFilterLevel.Low
        };

        Dictionary<string, string?> properties = new()
        {
            { "name", "SingleInstance" + ApplicationKey + "Name" },
            { "portName", ApplicationKey },
            { "exclusiveAddressUse", "false" },
            { "authorizedGroup", GetCurrentUserName() }
        };
        _channel = new IpcServerChannel(properties, serverProvider);

        ChannelServices.RegisterChannel(_channel, ensureSecurity: true);
        // Publishes the service under the object URI the client side builds, then starts the
        // application.
        RemotingServices.Marshal(new IpcRemoteService(receiveArgsFromSecondInstance), "SingleInstance" + ApplicationKey + "Service");
        runApplication?.Invoke();
    }

    public void SendArgsToFirstInstance()
    {
        IpcClientChannel clientChannel = new();
        ChannelServices.RegisterChannel(clientChannel, ensureSecurity: true);

        IpcRemoteService? serverProxy = (IpcRemoteService?)RemotingServices.Connect(typeof(IpcRemoteService), "ipc://" + ApplicationKey + "/SingleInstance" + ApplicationKey + "Service");
        // Sends this process's arguments, including the executable path as element 0; the first
        // instance handles them asynchronously on its UI thread.
        serverProxy?.InvokeFirstInstance(Environment.GetCommandLineArgs());
    }

    private void OnCleanupSingleInstanceProvider(CleanupSingleInstanceProviderMessage message)
    {
        Dispose();
    }

    private static string GetCurrentUserName()
    {
        using WindowsIdentity identity = WindowsIdentity.GetCurrent();
        return identity.Name;
    }

    public void Dispose()
    {
        // The flag is set under the lock so that concurrent calls, including one from the cleanup
        // message, perform cleanup once.
        lock (_lockObject)
        {
            if (_isDisposed)
                return;

            _isDisposed = true;
        }

        _messenger.Unregister(this);
        CleanupChannel();
        CleanupSingleInstanceMutex();
    }

    private void CleanupChannel()
    {
        if (_channel == null)
            return;

        ChannelServices.UnregisterChannel(_channel);
        _channel = null;
    }

    private void CleanupSingleInstanceMutex()
    {
        if (_singleInstanceMutex == null)
            return;

        _singleInstanceMutex.Close();
        _singleInstanceMutex.Dispose();
        _singleInstanceMutex = null;
    }

    private class IpcRemoteService : MarshalByRefObject
    {
        private readonly Action<string[]?>? _receiveArgsFromSecondInstance;

        public IpcRemoteService(Action<string[]?>? receiveArgsFromSecondInstance)
        {
            _receiveArgsFromSecondInstance = receiveArgsFromSecondInstance;
        }

        public void InvokeFirstInstance(object args)
        {
            // BeginInvoke returns at once, so the calling instance is not blocked by the handler.
            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new DispatcherOperationCallback(ActivateFirstInstance), args);
        }

        private object? ActivateFirstInstance(object args)
        {
            _receiveArgsFromSecondInstance?.Invoke(args as string[]);

            return null;
        }

        /// <summary>
        /// A null lease keeps the published object from expiring after the default lease time.
        /// </summary>
        public override object? InitializeLifetimeService()
        {
            return null;
        }
    }
}
