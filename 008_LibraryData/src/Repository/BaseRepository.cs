/*
 * Maps one entity type onto one SQLite table by reflection. Column names come from the entity's
 * public properties, and rows are read back by matching column names to those properties. Each
 * read or write gets a new connection from IDatabase, which also triggers first-time
 * initialization, and disposes it afterwards. A batch write reuses one command inside one
 * transaction, so an exception on any row discards the whole batch. Failures come back as failed
 * TryResults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Library.Data.Database;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;

namespace Library.Data.Repository
{
    /// <summary>
    /// One table whose columns are named after the entity's properties. Keys in a condition are
    /// written @k0, @k1...; every write of many rows runs in one transaction.
    /// </summary>
    public abstract class BaseRepository<TEntity> where TEntity : new()
    {
        /// <summary>
        /// Read once per entity type. The same order drives both the column list and the parameter
        /// names.
        /// </summary>
        private static readonly PropertyInfo[] Properties = typeof(TEntity).GetProperties();
        /// <summary>
        /// Lets Read find a property by column name.
        /// </summary>
        private static readonly Dictionary<string, PropertyInfo> PropertiesByName = Properties.ToDictionary(property => property.Name);

        private readonly IDatabase _database;
        private readonly string _table;

        protected BaseRepository(IDatabase database, string table)
        {
            _database = database;
            _table = table;
        }

        protected async Task<TryResult<IEnumerable<TEntity>>> SelectAsync(string condition = null, params object[] keys)
        {
            try
            {
                using (var connection = await _database.GetConnectionAsync().ConfigureAwait(false))
                using (var command = new SQLiteCommand($"SELECT * FROM {_table}" + (condition == null ? "" : " WHERE " + condition), connection))
                {
                    AddKeys(command, keys);
                    var entities = new List<TEntity>();
                    using (var reader = await command.ExecuteReaderAsync().ConfigureAwait(false))
                    {
                        while (await reader.ReadAsync().ConfigureAwait(false))
                            entities.Add(Read(reader));
                    }

                    // No matching rows give an empty list, not a failure.
                    return entities;
                }
            }
            catch (Exception exception)
            {
                return exception.ToFailedTryResult<IEnumerable<TEntity>>();
            }
        }

        protected async Task<TryResult<TEntity>> SelectOneAsync(string condition, params object[] keys)
        {
            var result = await SelectAsync(condition, keys).ConfigureAwait(false);
            if (result.IsFaulted)
                return result.ChangePayload();

            // Only the first of several matching rows is returned. No rows give a
            // KeyNotFoundException naming the table and keys.
            return result.Value.Any()
                ? result.Value.First()
                : new KeyNotFoundException($"Not found in {_table}: {string.Join(", ", keys)}").ToFailedTryResult<TEntity>();
        }

        /// <summary>
        /// A row with the same key is replaced.
        /// </summary>
        protected Task<TryResult> InsertAsync(IEnumerable<TEntity> entities)
        {
            // For example, properties Id and Name give (Id, Name) VALUES (@Id, @Name).
            var columns = string.Join(", ", Properties.Select(property => property.Name));
            var values = string.Join(", ", Properties.Select(property => "@" + property.Name));
            return ExecuteAsync($"INSERT OR REPLACE INTO {_table} ({columns}) VALUES ({values})", entities, AddValues);
        }

        protected Task<TryResult> UpdateAsync(string condition, IEnumerable<TEntity> entities, Func<TEntity, object[]> getKeys)
        {
            var columns = string.Join(", ", Properties.Select(property => $"{property.Name} = @{property.Name}"));
            // Every column is rewritten. The condition refers to keys as @k0, @k1 and so on, bound
            // per entity from getKeys.
            return ExecuteAsync($"UPDATE {_table} SET {columns} WHERE {condition}", entities, (command, entity) =>
            {
                AddValues(command, entity);
                AddKeys(command, getKeys(entity));
            });
        }

        protected Task<TryResult> DeleteAsync(string condition, IEnumerable<object[]> keys)
        {
            return ExecuteAsync($"DELETE FROM {_table} WHERE {condition}", keys, AddKeys);
        }

        protected Task<TryResult> DeleteAsync(string condition, params object[] keys)
        {
            // The single key array becomes a batch of one row.
            return DeleteAsync(condition, (IEnumerable<object[]>)new[] { keys });
        }

        private async Task<TryResult> ExecuteAsync<TValue>(string sql, IEnumerable<TValue> values, Action<SQLiteCommand, TValue> setParameters)
        {
            try
            {
                using (var connection = await _database.GetConnectionAsync().ConfigureAwait(false))
                using (var transaction = connection.BeginTransaction())
                using (var command = new SQLiteCommand(sql, connection, transaction))
                {
                    // An empty values list commits an empty transaction and still reports success.
                    foreach (var value in values)
                    {
                        // Parameters are cleared for each row so values from the previous row
                        // never carry over.
                        command.Parameters.Clear();
                        setParameters(command, value);
                        await command.ExecuteNonQueryAsync().ConfigureAwait(false);
                    }

                    transaction.Commit();
                }

                return TryResult.Success;
            }
            catch (Exception exception)
            {
                return exception.ToFailedTryResult();
            }
        }

        private static void AddValues(SQLiteCommand command, TEntity entity)
        {
            foreach (var property in Properties)
                command.Parameters.AddWithValue("@" + property.Name, property.GetValue(entity) ?? DBNull.Value);
        }

        private static void AddKeys(SQLiteCommand command, object[] keys)
        {
            for (var i = 0; i < keys.Length; i++)
                command.Parameters.AddWithValue("@k" + i, keys[i] ?? DBNull.Value);
        }

        private static TEntity Read(IDataRecord record)
        {
            var entity = new TEntity();
            for (var i = 0; i < record.FieldCount; i++)
            {
                var value = record.GetValue(i);
                // Columns without a matching property and NULL values are skipped, so the property
                // keeps its default.
                if (!PropertiesByName.TryGetValue(record.GetName(i), out var property) || value is DBNull)
                    continue;

                // Nullable properties convert to their underlying type, because Convert.ChangeType
                // cannot target Nullable; for example, an int? property takes a column value
                // converted to int.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // Invariant culture keeps conversions independent of the machine's locale.
                property.SetValue(entity, Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
            }

            return entity;
        }
    }
}
