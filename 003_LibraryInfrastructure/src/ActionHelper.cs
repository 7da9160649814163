using System;
using System.Threading.Tasks;

namespace Library.Infrastructure
{
    /// <summary>
    /// Предоставляет методы-обертки вызова делегата с обработкой ошибок.
    /// </summary>
    public static class ActionHelper
    {
        /// <summary>
        /// Выполняет переданный делегат и обрабатывает любую ошибку.
        /// </summary>
        public static void SafeCall(Action callMethod)
        {
            // Every exception is swallowed, including the NullReferenceException from a null
            // delegate, so the caller never learns that the call failed.
            try
            {
                callMethod();
            }
            catch
            {
                //ignored
            }
        }
        
        /// <summary>
        /// Выполняет переданный асинхронный делегат и обрабатывает любую ошибку.
        /// </summary>
        public static async Task SafeCallAsync(Func<Task> callMethod)
        {
            try
            {
                // Awaiting inside the try catches faults of the returned task as well as
                // synchronous throws.
                await callMethod().ConfigureAwait(false);
            }
            catch
            {
                //ignored
            }
        }
    }
}
