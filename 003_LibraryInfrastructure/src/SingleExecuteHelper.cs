using Library.Infrastructure.Extensions;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

namespace Library.Infrastructure
{
    /// <summary>
    /// The single execute helper.
    /// </summary>
    public static class SingleExecuteHelper
    {
        /// <summary>
        /// Кэш блокировок.
        /// </summary>
        private static readonly ConcurrentDictionary<string, LockData> LockOnKeys = new();

        /// <summary>
        /// Выполняет задачу или ждет ее завершения.
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        public static Task ExecuteOrWaitAsync(string keyForLock, Func<Task> action)
        {
            // Only the caller that gets the lock runs its action. Later callers drop theirs and
            // wait for that run to finish.
            if (!TryGetLock(keyForLock, out var context))
            {
                return WaitUnlockingAsync(keyForLock);
            }

            return WaitExecuteInContextAsync(context, action);
        }
        
        /// <summary>
        /// Выполняет задачу или ждет ее завершения.
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        public static Task<TResult> ExecuteOrWaitAsync<TResult>(string keyForLock, Func<Task<TResult>> action)
        {
            if (!TryGetLock(keyForLock, out var context))
            {
                // Waiters receive the result produced by the caller that holds the key.
                return WaitUnlockingAsync<TResult>(keyForLock);
            }

            return WaitExecuteInContextAsync(context, action);
        }
        
        /// <summary>
        /// Выполняет задачу или пропускает (не ждет завершения задачи).
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        public static void ExecuteOrSkip(string keyForLock, Action action)
        {
            // Returns at once either way. When the key is held, the action is dropped.
            if (TryGetLock(keyForLock, out var context))
            {
                StartExecuteInContext(context, action);
            }
        }

        
        /// <summary>
        /// Выполняет задачу или пропускает (не ждет завершения задачи).
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        public static void ExecuteOrSkip(string keyForLock, Action action, Action addActionOnUnlock)
        {
            // When the key is held, the action is dropped, but addActionOnUnlock is still attached
            // to the current holder's data and runs when that run ends.
            if (TryGetLock(keyForLock, out var context, addActionOnUnlock))
            {
                StartExecuteInContext(context, action);
            }
        }
        
        /// <summary>
        /// Выполняет задачу или пропускает (не ждет завершения задачи).
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        public static void ExecuteOrSkip(string keyForLock, Action action, Func<Task> addActionOnUnlock)
        {
            if (TryGetLock(keyForLock, out var context, addActionOnUnlock))
            {
                StartExecuteInContext(context, action);
            }
        }
        
        /// <summary>
        /// Выполняет задачу или пропускает (не ждет завершения задачи).
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        public static void ExecuteOrSkip(string keyForLock, Func<Task> action)
        {
            if (TryGetLock(keyForLock, out var context))
            {
                StartExecuteInContext(context, action);
            }
        }
        
        /// <summary>
        /// Выполняет задачу или пропускает (не ждет завершения задачи).
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        public static void ExecuteOrSkip(string keyForLock, Func<Task> action, Action addActionOnUnlock)
        {
            if (TryGetLock(keyForLock, out var context, addActionOnUnlock))
            {
                StartExecuteInContext(context, action);
            }
        }
        
        /// <summary>
        /// Выполняет задачу или пропускает (не ждет завершения задачи).
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        public static void ExecuteOrSkip(string keyForLock, Func<Task> action, Func<Task> addActionOnUnlock)
        {
            if (TryGetLock(keyForLock, out var context, addActionOnUnlock))
            {
                StartExecuteInContext(context, action);
            }
        }
        
        /// <summary>
        /// Выполняет задачу или пропускает (не ждет завершения задачи).
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        public static void ExecuteOrSkip<TResult>(string keyForLock, Func<Task<TResult>> action)
        {
            if (TryGetLock(keyForLock, out var context))
            {
                StartExecuteInContext(context, action);
            }
        }
        
        /// <summary>
        /// Выполняет задачу или пропускает (не ждет завершения задачи).
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        public static void ExecuteOrSkip<TResult>(string keyForLock, Func<Task<TResult>> action, Action addActionOnUnlock)
        {
            if (TryGetLock(keyForLock, out var context, addActionOnUnlock))
            {
                StartExecuteInContext(context, action);
            }
        }
        
        /// <summary>
        /// Выполняет задачу или пропускает (не ждет завершения задачи).
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        public static void ExecuteOrSkip<TResult>(string keyForLock, Func<Task<TResult>> action, Func<Task> addActionOnUnlock)
        {
            if (TryGetLock(keyForLock, out var context, addActionOnUnlock))
            {
                StartExecuteInContext(context, action);
            }
        }
        
        /// <summary>
        /// Выполняет задачу или пропускает (не ждет завершения задачи).
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="action">Выполняемая задача.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        public static void ExecuteOrSkip<TResult>(string keyForLock, Func<Task<TResult>> action, Func<TResult, Task> addActionOnUnlock)
        {
            if (TryGetLock(keyForLock, out var context, addActionOnUnlock))
            {
                StartExecuteInContext(context, action);
            }
        }
        
        /// <summary>
        /// Ждет завершения задачи.
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        public static async Task WaitUnlockingAsync(string keyForLock)
        {
            // Created without RunContinuationsAsynchronously, so code after the await may run on
            // the thread that disposes the holder's context.
            var taskCompletionSource = new TaskCompletionSource<object>();

            // If nobody holds the key, this call becomes the holder, and the fresh lock data does
            // not carry the completion source. It must release at once, because awaiting would
            // never finish.
            if (TryGetLockInternal(keyForLock,
                    CreateLockData,
                    data => UpdateLockData(data, taskCompletionSource),
                    out var context))
            {
                context.Dispose();
                return;
            }

            // Completes only after the holder's context is disposed and its unlock callbacks have
            // run.
            await taskCompletionSource.Task.ConfigureAwait(false);
        }
        
        /// <summary>
        /// Ждет завершения задачи.
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        public static async Task<TResult> WaitUnlockingAsync<TResult>(string keyForLock)
        {
            var taskCompletionSource = new TaskCompletionSource<object>();

            if (!TryGetLockInternal(keyForLock, 
                    CreateLockData,
                    data => UpdateLockData(data, taskCompletionSource),
                    out var context))
            {
                // The cast assumes the holder set a TResult. A holder that set no result passes
                // null, which stays null for reference types and throws for value types.
                return (TResult)await taskCompletionSource.Task.ConfigureAwait(false);
            }
            
            context.Dispose();
            // Nothing was running, so there is no result to share.
            return default;
        }
        
        /// <summary>
        /// Ожидает блокировку.
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="context">Контекст изменений.</param>
        public static bool TryGetLock(string keyForLock, out SingleExecuteContext context)
        {
            // A true result hands ownership of the key to the caller. The caller must dispose the
            // context, or the key stays held and waiters never complete.
            return TryGetLockInternal(keyForLock, CreateLockData, UpdateLockData, out context);
        }

        /// <summary>
        /// Ожидает блокировку.
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="context">Контекст изменений.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        public static bool TryGetLock(string keyForLock, out SingleExecuteContext context, Action addActionOnUnlock)
        {
            return TryGetLockInternal(keyForLock, 
                () => CreateLockData(addActionOnUnlock),
                data => UpdateLockData(data, addActionOnUnlock), 
                out context);
        }

        /// <summary>
        /// Ожидает блокировку.
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="context">Контекст изменений.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        public static bool TryGetLock(string keyForLock, out SingleExecuteContext context, Func<Task> addActionOnUnlock)
        {
            return TryGetLockInternal(keyForLock, 
                () => CreateLockData(addActionOnUnlock),
                data => UpdateLockData(data, addActionOnUnlock), 
                out context);
        }

        /// <summary>
        /// Ожидает блокировку.
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="context">Контекст изменений.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        public static bool TryGetLock<TResult>(string keyForLock, out SingleExecuteContext context, Func<TResult, Task> addActionOnUnlock)
        {
            return TryGetLockInternal(keyForLock, 
                () => CreateLockData(addActionOnUnlock),
                data => UpdateLockData(data, addActionOnUnlock), 
                out context);
        }

        /// <summary>
        /// Ожидает блокировку.
        /// </summary>
        /// <param name="keyForLock">Ключ блокировки.</param>
        /// <param name="createLockData">Метод создания данных блокировки.</param>
        /// <param name="updateLockData">Метод обновления данных блокировки.</param>
        /// <param name="context">Контекст изменений.</param>
        private static bool TryGetLockInternal(string keyForLock, 
            Func<LockData> createLockData, 
            Func<LockData, LockData> updateLockData, 
            out SingleExecuteContext context)
        {
            // The first arrival creates fresh data with IsLocked false. Every later arrival goes
            // through the update, which sets IsLocked on the shared instance. A context is
            // returned only to the arrival whose data was added, so arrivals after the first get
            // none, however close together they come.
            var isAdded = false;
            var lockData = LockOnKeys.AddOrUpdate(
                keyForLock,
                key => { isAdded = true; return createLockData(); },
                (key, data) => { isAdded = false; return updateLockData(data); });

            context = isAdded ? new SingleExecuteContext(keyForLock, lockData) : null;

            return context != null;
        }
        
        /// <summary>
        /// Создает данные блокировки.
        /// </summary>
        private static LockData CreateLockData()
        {
            return new()
            {
                IsLocked = false,
            };
        }

        /// <summary>
        /// Создает данные блокировки.
        /// </summary>
        private static LockData CreateLockData(Action addActionOnUnlock)
        {
            var lockData = CreateLockData();
            
            if (addActionOnUnlock != null)
            {
                lockData.AddActionOnUnlock(addActionOnUnlock);
            }

            return lockData;
        }

        /// <summary>
        /// Создает данные блокировки.
        /// </summary>
        private static LockData CreateLockData(Func<Task> addActionOnUnlock)
        {
            var lockData = CreateLockData();
            
            if (addActionOnUnlock != null)
            {
                lockData.AddAsyncActionOnUnlock(addActionOnUnlock);
            }

            return lockData;
        }

        /// <summary>
        /// Создает данные блокировки.
        /// </summary>
        private static LockData CreateLockData<TResult>(Func<TResult, Task> addActionOnUnlock)
        {
            var lockData = CreateLockData();
            
            if (addActionOnUnlock != null)
            {
                // The callback is stored in an object-taking form and casts the result back to
                // TResult. A result of another type fails the cast inside SafeCallAsync, which
                // swallows the failure.
                lockData.AddAsyncActionOnUnlockWithResult(async o =>
                    await addActionOnUnlock((TResult) o).ConfigureAwait(false));
            }

            return lockData;
        }

        /// <summary>
        /// Обновляет данные блокировки.
        /// </summary>
        /// <param name="lockData">Данные блокировки.</param>
        private static LockData UpdateLockData(LockData lockData)
        {
            // Mutates the stored instance in place and returns it, so callbacks added by earlier
            // arrivals are kept.
            lockData.IsLocked = true;

            return lockData;
        }
        
        /// <summary>
        /// Обновляет данные блокировки.
        /// </summary>
        /// <param name="lockData">Данные блокировки.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        private static LockData UpdateLockData(LockData lockData, Action addActionOnUnlock)
        {
            lockData = UpdateLockData(lockData);
            
            if (addActionOnUnlock != null)
            {
                lockData.AddActionOnUnlock(addActionOnUnlock);
            }

            return lockData;
        }

        /// <summary>
        /// Обновляет данные блокировки.
        /// </summary>
        /// <param name="lockData">Данные блокировки.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        private static LockData UpdateLockData(LockData lockData, Func<Task> addActionOnUnlock)
        {
            lockData = UpdateLockData(lockData);
            
            if (addActionOnUnlock != null)
            {
                lockData.AddAsyncActionOnUnlock(addActionOnUnlock);
            }

            return lockData;
        }

        /// <summary>
        /// Обновляет данные блокировки.
        /// </summary>
        /// <param name="lockData">Данные блокировки.</param>
        /// <param name="addActionOnUnlock">Доп. метод, выполняемый после завершения задачи.</param>
        private static LockData UpdateLockData<TResult>(LockData lockData, Func<TResult, Task> addActionOnUnlock)
        {
            lockData = UpdateLockData(lockData);
            
            if (addActionOnUnlock != null)
            {
                lockData.AddAsyncActionOnUnlockWithResult(async o =>
                    await addActionOnUnlock((TResult) o).ConfigureAwait(false));
            }

            return lockData;
        }

        /// <summary>
        /// Обновляет данные блокировки.
        /// </summary>
        /// <param name="lockData">Данные блокировки.</param>
        /// <param name="taskCompletionSource">Источник задачи.</param>
        private static LockData UpdateLockData(LockData lockData, TaskCompletionSource<object> taskCompletionSource)
        {
            lockData = UpdateLockData(lockData);
            
            if (taskCompletionSource != null)
            {
                lockData.AddTaskCompletionSource(taskCompletionSource);
            }

            return lockData;
        }

        /// <summary>
        /// Ждем завершения выполнения задачи.
        /// </summary>
        /// <param name="context">Текущий контекст.</param>
        /// <param name="action">Выполняемое действие.</param>
        private static void WaitExecuteInContext(SingleExecuteContext context, Action action)
        {
            // The using block disposes the context even when the action throws, so the key is
            // released.
            using (context)
            {
                action();
            }
        }
        
        /// <summary>
        /// Ждем завершения выполнения задачи.
        /// </summary>
        /// <param name="context">Текущий контекст.</param>
        /// <param name="action">Выполняемое действие.</param>
        private static async Task WaitExecuteInContextAsync(SingleExecuteContext context, Func<Task> action)
        {
            using (context)
            {
                await action().ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// Ждем завершения выполнения задачи.
        /// </summary>
        /// <param name="context">Текущий контекст.</param>
        /// <param name="action">Выполняемое действие.</param>
        private static async Task<TResult> WaitExecuteInContextAsync<TResult>(SingleExecuteContext context, Func<Task<TResult>> action)
        {
            using (context)
            {
                // SetResult runs before the using block ends, so Dispose can pass the result to
                // waiters and result callbacks. If the action throws, no result is set.
                return (TResult)context.SetResult(await action().ConfigureAwait(false));
            }
        }

        /// <summary>
        /// Стартует выполнение задачи.
        /// </summary>
        /// <param name="context">Текущий контекст.</param>
        /// <param name="action">Выполняемое действие.</param>
        private static void StartExecuteInContext(SingleExecuteContext context, Action action)
        {
            // Task.Run keeps a synchronous action off the caller's thread. The async overloads
            // below run on the caller's thread up to their first await.
            Task.Run(() => WaitExecuteInContext(context, action)).FireAndForgetSafeAsync();
        }
        
        /// <summary>
        /// Стартует выполнение задачи.
        /// </summary>
        /// <param name="context">Текущий контекст.</param>
        /// <param name="action">Выполняемое действие.</param>
        private static void StartExecuteInContext(SingleExecuteContext context, Func<Task> action)
        {
            WaitExecuteInContextAsync(context, action).FireAndForgetSafeAsync();
        }

        /// <summary>
        /// Стартует выполнение задачи.
        /// </summary>
        /// <param name="context">Текущий контекст.</param>
        /// <param name="action">Выполняемое действие.</param>
        private static void StartExecuteInContext<TResult>(SingleExecuteContext context, Func<Task<TResult>> action)
        {
            WaitExecuteInContextAsync(context, action).FireAndForgetSafeAsync();
        }

        /// <summary>
        /// Данные блокировки.
        /// </summary>
        public class LockData
        {
            /// <summary>
            /// Guards only the lazy creation of the callback bags.
            /// </summary>
            private readonly object _lockObject = new();

            /// <summary>
            /// Set by every arrival after the first, meaning the key already has a holder.
            /// </summary>
            public bool IsLocked { get; set; }
            
            /// <summary>
            /// ConcurrentBag does not keep insertion order, so callbacks of one kind run in no
            /// guaranteed order.
            /// </summary>
            public ConcurrentBag<Action> ActionsOnUnlock { get; private set; }
            
            public ConcurrentBag<Func<Task>> AsyncActionsOnUnlock { get; private set; }
            
            public ConcurrentBag<Func<object, Task>> AsyncActionsOnUnlockWithResult { get; private set; }

            public ConcurrentBag<TaskCompletionSource<object>> TaskCompletionSources { get; private set; }

            public void AddActionOnUnlock(Action action)
            {
                // Double-checked, so each bag is created once under the lock. Adding to it needs
                // no lock because ConcurrentBag is thread-safe.
                if (ActionsOnUnlock == null)
                {
                    lock (_lockObject)
                    {
                        ActionsOnUnlock ??= new ConcurrentBag<Action>();
                    }
                }
                
                ActionsOnUnlock.Add(action);
            }
            
            public void AddAsyncActionOnUnlock(Func<Task> action)
            {
                if (AsyncActionsOnUnlock == null)
                {
                    lock (_lockObject)
                    {
                        AsyncActionsOnUnlock ??= new ConcurrentBag<Func<Task>>();
                    }
                }
                
                AsyncActionsOnUnlock.Add(action);
            }
            
            public void AddAsyncActionOnUnlockWithResult(Func<object, Task> action)
            {
                if (AsyncActionsOnUnlockWithResult == null)
                {
                    lock (_lockObject)
                    {
                        AsyncActionsOnUnlockWithResult ??= new ConcurrentBag<Func<object, Task>>();
                    }
                }
                
                AsyncActionsOnUnlockWithResult.Add(action);
            }

            public void AddTaskCompletionSource(TaskCompletionSource<object> source)
            {
                if (TaskCompletionSources == null)
                {
                    lock (_lockObject)
                    {
                        TaskCompletionSources ??= new ConcurrentBag<TaskCompletionSource<object>>();
                    }
                }
                
                TaskCompletionSources.Add(source);
            }
        }

        /// <summary>
        /// Контекст изменений блокировки.
        /// </summary>
        public class SingleExecuteContext : IDisposable
        {
            private readonly string _keyForLock;
            private readonly LockData _lockData;
            /// <summary>
            /// A lock for this context alone, used only to make Dispose run once.
            /// </summary>
            private readonly object _lockObject;

            private object _result;
            private bool _isDisposed;
            private bool _isResultSetted;

            public SingleExecuteContext(string keyForLock, LockData lockData)
            {
                _keyForLock = keyForLock;
                _lockData = lockData;
                _lockObject = new object();
            }

            public object SetResult(object result)
            {
                _result = result;
                _isResultSetted = true;
                
                return result;
            }

            public void Dispose()
            {
                // Dispose is idempotent. A second call returns here without removing the key again
                // or rerunning callbacks.
                lock (_lockObject)
                {
                    if (_isDisposed)
                    {
                        return;
                    }
                    
                    _isDisposed = true;
                }

                // Removing the key first lets the next caller start a fresh run at once. Callbacks
                // registered so far stay on the old data and still run below.
                LockOnKeys.TryRemove(_keyForLock, out _);

                // Copied to locals so the background task sees the values as they were at
                // disposal.
                var lockData = _lockData;
                var result = _result;
                var isResultSetted = _isResultSetted;
                
                Task.Run(async () =>
                {
                    // Runs synchronous callbacks first, then async callbacks, then result
                    // callbacks, then waiters. A waiter therefore resumes only after every
                    // callback has finished. Each callback's failure is swallowed.
                    if (lockData.ActionsOnUnlock?.Any() == true)
                    {
                        foreach (var action in lockData.ActionsOnUnlock)
                        {
                            ActionHelper.SafeCall(action);
                        }
                    }
                    
                    if (lockData.AsyncActionsOnUnlock?.Any() == true)
                    {
                        foreach (var action in lockData.AsyncActionsOnUnlock)
                        {
                            await ActionHelper.SafeCallAsync(action).ConfigureAwait(false);
                        }
                    }
                    
                    if (lockData.AsyncActionsOnUnlockWithResult?.Any() == true)
                    {
                        // Result callbacks run only when SetResult came before Dispose; without a
                        // result they are skipped and the waiters below are still completed.
                        if (isResultSetted)
                        {
                            foreach (var action in lockData.AsyncActionsOnUnlockWithResult)
                            {
                                await ActionHelper.SafeCallAsync(() => action(result)).ConfigureAwait(false);
                            }
                        }
                    }

                    if (lockData.TaskCompletionSources?.Any() == true)
                    {
                        foreach (var taskCompletionSource in lockData.TaskCompletionSources)
                        {
                            // SetResult on a source that is already complete throws, and SafeCall
                            // swallows it. Waiters of the non-generic overload ignore the value.
                            ActionHelper.SafeCall(() => taskCompletionSource.SetResult(result));
                        }
                    }
                })
                .FireAndForgetSafeAsync();
            }
        }
    }
}
