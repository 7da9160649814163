/*
 * Declares the SQLite database lifecycle: initialization, connection access, file removal and
 * disabling, plus flags reporting recreation and initialization.
 */
using System.Data.SQLite;
using System.Threading.Tasks;
using Library.Infrastructure;

namespace Library.Data.Database;

public interface IDatabase
{
    bool IsDataBaseRecreated { get; }
    bool IsDataBaseInitialized { get; }
    Task<SQLiteConnection> GetConnectionAsync();
    Task<TryResult> InitializeDatabaseAsync();
    Task<TryResult> RemoveFileDbAsync();
    Task DisableDatabaseAsync();
}
