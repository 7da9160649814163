using System;

namespace Library.Infrastructure {
    /// <summary> Генерический результат операции </summary>
    public struct TryResult<TValue> {
        /// <summary> Ошибка </summary>
        public Exception Exception { get; }

        /// <summary> Признак отказа </summary>
        public bool IsFaulted => Exception != null;

        /// <summary> Значение </summary>
        private readonly TValue _value;

        /// <summary> Значение </summary>
        public TValue Value => _value;

        /// <summary>
        /// Success constructor; Exception stays null, so IsFaulted is false even when value is null
        /// or default.
        /// </summary>
        internal TryResult(TValue value) {
            _value = value;
            Exception = null;
        }

        internal TryResult(Exception exception) {
            // A faulted result must carry an exception, because IsFaulted is derived solely from
            // Exception being non-null.
            Exception = exception ?? throw new ArgumentNullException(nameof(exception));
            _value = default(TValue);
        }

        /// <summary> Неявное преобразование с указанием значения </summary>
        public static implicit operator TryResult<TValue>(TValue value) => new TryResult<TValue>(value);

        /// <summary> Переделка с ошибочного TryResult на типизированный TryResult </summary>
        public static implicit operator TryResult<TValue>(TryResult result) {
            // Only failures can change payload type; a successful untyped result has no value to
            // carry, so converting it throws.
            if (!result.IsFaulted)
                throw new InvalidOperationException("Cannot convert not faulted result");
            return new TryResult<TValue>(result.Exception);
        }

        /// <summary>
        /// Получить значение, в случае отказа операции - выбросит исключение
        /// </summary>
        public TValue GetValueOrThrow() {
            // Rethrowing the stored exception object restarts its stack trace from here.
            if (IsFaulted) throw Exception;
            return Value;
        }

        /// <summary>
        /// Строковое представление значения или ошибки
        /// </summary>
        public override string ToString() {
            // Convert.ToString turns a null value into an empty string instead of throwing.
            return IsFaulted ? Exception.ToString() : Convert.ToString(Value);
        }
    }
}
