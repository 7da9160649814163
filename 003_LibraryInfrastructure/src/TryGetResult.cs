using System;

namespace Library.Infrastructure
{
    /// <summary>
    /// Фабрика результатов попытки.
    /// </summary>
    public static class TryGetResult
    {
        /// <summary>
        /// Возвращает результат неудачной попытки.
        /// </summary>
        public static TryGetResult<T> NotFound<T>() => new (false, default);
        
        /// <summary>
        /// Возвращает результат удачной попытки.
        /// </summary>
        public static TryGetResult<T> Found<T>(T result) => new (true, result);
    }
    
    /// <summary>
    /// Результат попытки с возвращаемым значением.
    /// </summary>
    public readonly struct TryGetResult<T>
    {
        /// <summary>
        /// Создает экземпляр.
        /// </summary>
        public TryGetResult(bool isFound, T value)
        {
            // IsFound separates a found default value from a miss. NotFound stores default(T) as
            // the value.
            IsFound = isFound;
            Value = value;
        }
        
        /// <summary>
        /// Была ли найдена цель попытки.
        /// </summary>
        public bool IsFound { get; }
        
        /// <summary>
        /// Возвращаемое выполнение попытки.
        /// </summary>
        public T Value { get; }
    }
    
    /// <summary>
    /// Результат попытки без возвращаемого значения.
    /// </summary>
    public readonly struct TryResult
    {
        /// <summary>
        /// Ошибка.
        /// </summary>
        public Exception Exception { get; }
          
        /// <summary>
        /// Была ли ошибка.
        /// </summary>
        public bool IsFaulted => Exception != null;

        /// <summary>
        /// Builds a fresh value on each read. It equals default(TryResult), which also has no
        /// exception and counts as success.
        /// </summary>
        public static TryResult Success => new (null);

        /// <summary>
        /// Internal, so faulted results can only be created inside this assembly.
        /// </summary>
        internal TryResult(Exception exception)
        {
            Exception = exception;
        }

        public override string ToString()
        {
            if (!IsFaulted)
            {
                // Success renders as "void".
                return "void";
            }
            
            return Exception.ToString();
        }
    }
}
