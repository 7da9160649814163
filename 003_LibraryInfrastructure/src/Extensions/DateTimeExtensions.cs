using System;

namespace Library.Infrastructure.Extensions
{
    /// <summary> Расширения для дат </summary>
    public static class DateTimeExtensions
    {
        private readonly static TimeSpan OneSecond = TimeSpan.FromSeconds(1);

        /// <summary> Сравнение без учета миллисекунд (до секунд) </summary>
        public static bool EqualsWithoutMillisecond(this DateTime firstDateTime, DateTime secondDateTime) {

            // A tolerance of under one second, not truncation: 12:00:00.900 and 12:00:01.100 count
            // as equal.
            return (firstDateTime - secondDateTime).Duration() < OneSecond;
        }
    }
}
