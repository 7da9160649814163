/*
 * Owns the local SQLite cache file. On first use it creates the folder, compares the stored
 * user_version with SchemaVersion and rebuilds the file from the schema script when they differ.
 * After that it hands out newly opened connections, which callers own and dispose. Initialization,
 * removal and rebuild run under one async lock, and IsDataBaseInitialized lets GetConnectionAsync
 * skip that lock after the first success. RemoveFileDbAsync clears the flag so the next connection
 * request rebuilds the file, while DisableDatabaseAsync makes every later open throw.
 */
using System;
using System.Data.SQLite;
using System.Threading.Tasks;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Nito.AsyncEx;

namespace Library.Data.Database;

/// <summary>
/// The cache database: one SQLite file in the application's local data folder. A missing,
/// unreadable or older file is built anew from <see cref="Schema"/>.
/// </summary>
public class SqliteDatabase : IDatabase
{
    /// <summary>
    /// Raise it with every change of <see cref="Schema"/>, so older files are rebuilt.
    /// </summary>
    public const int SchemaVersion = 1;

    public const string FileName = "cache.db";

    /// <summary>
    /// Recreate runs this as one script inside a transaction. Column names must match the entity
    /// property names, because BaseRepository builds its SQL from those properties.
    /// </summary>
    private const string Schema = @"
CREATE TABLE Categories (Id INTEGER PRIMARY KEY, Name TEXT, EnglishName TEXT, CategoryId INTEGER NULL, UserIndex INTEGER NULL);
CREATE TABLE Vendors (Id INTEGER PRIMARY KEY, Name TEXT, EnglishName TEXT, Url TEXT, Touches INTEGER);
CREATE TABLE Items (Id TEXT PRIMARY KEY, Name TEXT, EnglishName TEXT, IsPersonal BOOLEAN, Url TEXT, VendorId INTEGER,
    ItemType INTEGER, ItemForm INTEGER, ItemRender INTEGER, ItemMapping INTEGER, ItemMaterials TEXT, CategoryId INTEGER,
    Description TEXT, ActiveStatus INTEGER, AccessStatus INTEGER, IsOwned BOOLEAN, CanBeShared BOOLEAN, CreatedAt DATETIME,
    CreatedBy TEXT, Version INTEGER, Hash TEXT, Price NUMERIC, Size INTEGER, Dimensions TEXT, Grade INTEGER,
    TrianglesNumber INTEGER, RetailArticle TEXT, IsAllowPurchaseBySubscription BOOLEAN, State INTEGER, Touches INTEGER,
    AdditionalImages TEXT, CustomProps TEXT);
CREATE TABLE Collections (Id INTEGER PRIMARY KEY, Name TEXT, IsFixed BOOLEAN, IsShareLocked BOOLEAN, IsAddItemLocked BOOLEAN,
    IsDeleteItemLocked BOOLEAN, CanBeShared BOOLEAN, CreatedAt DATETIME, UpdatedAt DATETIME, OwnerName TEXT);
CREATE TABLE CollectionToItem (CollectionId INTEGER, ItemId TEXT, CreatedAt TEXT, PRIMARY KEY (CollectionId, ItemId));
";

    private readonly IPathProvider _pathProvider;
    private readonly IFileProvider _fileProvider;
    private readonly IDirectoryProvider _directoryProvider;
    /// <summary>
    /// Serializes initialization, removal and rebuild. Opening a connection does not take this
    /// lock.
    /// </summary>
    private readonly AsyncLock _lock = new AsyncLock();
    /// <summary>
    /// Volatile, so a disable made on one thread is seen by opens on other threads.
    /// </summary>
    private volatile bool _isDisabled;

    /// <summary>
    /// Set when initialization had to build the file anew. Nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool IsDataBaseRecreated { get; private set; }
    public bool IsDataBaseInitialized { get; private set; }

    public SqliteDatabase(IPathProvider pathProvider, IFileProvider fileProvider, IDirectoryProvider directoryProvider)
    {
        _pathProvider = pathProvider;
        _fileProvider = fileProvider;
        _directoryProvider = directoryProvider;
    }

    private string FilePath => _pathProvider.Combine(_pathProvider.GetLocalAppDataWithFolderPath(), FileName);

    /// <summary>
    /// Concurrent writers wait up to the command timeout for the file lock. Dates are kept in UTC
    /// and read back as UTC.
    /// </summary>
    private string ConnectionString => $"Data Source={FilePath};Default Timeout=30;DateTimeKind=Utc";

    /// <summary>
    /// Initializes the database on first use.
    /// </summary>
    public async Task<SQLiteConnection> GetConnectionAsync()
    {
        // Unlocked fast path. If two callers race here, InitializeDatabaseAsync checks the flag
        // again under the lock.
        if (!IsDataBaseInitialized)
        {
            var initializeResult = await InitializeDatabaseAsync().ConfigureAwait(false);
            // The failure's exception is rethrown, so this method throws instead of returning a
            // TryResult.
            if (initializeResult.IsFaulted)
                throw initializeResult.Exception;
        }

        return Open();
    }

    public async Task<TryResult> InitializeDatabaseAsync()
    {
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            // Second check under the lock, so a caller that waited behind a successful
            // initialization returns at once.
            if (IsDataBaseInitialized)
                return TryResult.Success;

            try
            {
                _directoryProvider.CreateDirectoryIfMissing(_pathProvider.GetLocalAppDataWithFolderPath());
                // The file must exist before its version can be read. A failed version check,
                // whether the file is older or unreadable, triggers a rebuild.
                if (!_fileProvider.Exists(FilePath) || !HasActualSchema())
                {
                    Recreate();
                    IsDataBaseRecreated = true;
                }

                IsDataBaseInitialized = true;
                return TryResult.Success;
            }
            catch (Exception exception)
            {
                // The initialized flag stays false, so the next GetConnectionAsync tries again.
                return exception.ToFailedTryResult();
            }
        }
    }

    public async Task<TryResult> RemoveFileDbAsync()
    {
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            // Pooled connections are cleared first so they do not keep the file open while it is
            // deleted.
            SQLiteConnection.ClearAllPools();
            _fileProvider.Delete(FilePath + "-journal");
            _fileProvider.Delete(FilePath);
            // Cleared so the next connection request recreates the file through
            // InitializeDatabaseAsync.
            IsDataBaseInitialized = false;
            // Success is judged only by whether the file is still there after the deletes.
            return _fileProvider.Exists(FilePath)
                ? new InvalidOperationException("Can't delete database file " + FilePath).ToFailedTryResult()
                : TryResult.Success;
        }
    }

    /// <summary>
    /// No connection is given out afterwards.
    /// </summary>
    public Task DisableDatabaseAsync()
    {
        _isDisabled = true;
        // Open checks the flag, so any later GetConnectionAsync call throws
        // InvalidOperationException.
        SQLiteConnection.ClearAllPools();
        return Task.CompletedTask;
    }

    private SQLiteConnection Open()
    {
        if (_isDisabled)
            throw new InvalidOperationException("Database is disabled");

        var connection = new SQLiteConnection(ConnectionString);
        try
        {
            connection.Open();
            return connection;
        }
        catch
        {
            // A connection that fails to open is disposed before the error is rethrown, so the
            // caller never receives it.
            connection.Dispose();
            throw;
        }
    }

    /// <summary>
    /// A file that is not a database fails here like an older one.
    /// </summary>
    private bool HasActualSchema()
    {
        try
        {
            using (var connection = Open())
            using (var command = new SQLiteCommand("PRAGMA user_version", connection))
            {
                // user_version is 0 on a file that never set it, so such a file never matches
                // SchemaVersion 1 and is rebuilt.
                return Convert.ToInt32(command.ExecuteScalar()) == SchemaVersion;
            }
        }
        catch (SQLiteException)
        {
            // Only SQLite errors count as an outdated file. Other errors, such as the disabled
            // state, reach the catch in InitializeDatabaseAsync.
            return false;
        }
    }

    private void Recreate()
    {
        // Pools are cleared and the old file and its journal deleted, so the Open below starts
        // from an empty file.
        SQLiteConnection.ClearAllPools();
        _fileProvider.Delete(FilePath + "-journal");
        _fileProvider.Delete(FilePath);

        using (var connection = Open())
        using (var transaction = connection.BeginTransaction())
        using (var command = new SQLiteCommand(Schema + $"PRAGMA user_version = {SchemaVersion};", connection, transaction))
        {
            command.ExecuteNonQuery();
            transaction.Commit();
        }
    }
}
