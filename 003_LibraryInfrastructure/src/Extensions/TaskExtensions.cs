using System;
using System.Threading.Tasks;

namespace Library.Infrastructure.Extensions
{
    /// <summary> Расширения таска </summary>
    public static class TaskExtensions
    {
        /// <summary> Запуск асинхронной задачи без ожидания ее завершения без краша при ошибке </summary>
        public static async void FireAndForgetSafeAsync(this Task task) {
            // async void is used on purpose so callers need not await; every exception is
            // swallowed, so failures vanish silently.
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
