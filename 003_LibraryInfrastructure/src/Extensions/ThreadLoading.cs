/*
 * Named concurrency levels, where each value is the largest number of operations
 * WaitAllByPartsAsync lets run at once.
 */
namespace Library.Infrastructure.Extensions
{
    public enum ThreadLoading
    {
        VeryHigh = 2,
        High = 4,
        Medium = 8,
        Low = 12,
        VeryLow = 16
    }
}
