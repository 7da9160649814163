using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Резервирует класс <see cref="IsExternalInit"/> для работы record-типов.
    /// </summary>
    /// <remarks>
    /// https://github.com/aspnet/AspNetCore/issues/18157#issuecomment-607789045
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class IsExternalInit
    {
    }
}
