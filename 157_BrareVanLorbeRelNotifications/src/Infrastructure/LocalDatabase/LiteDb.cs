/*
 * Wraps one LiteDB file that holds a single collection of T, named after the database. Every
 * failure becomes a logged warning or error plus a default result. The file is opened lazily on
 * first use; if T carries OrderField, that field is indexed at that moment and used to sort list
 * reads in descending order. Every public operation passes through GetFomCollection and
 * SafeExecute, so writes quietly do nothing and reads return their type's default when the open or
 * the query fails.
 */
using System.IO;
using LiteDB;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Common;
using LorbeRel.Shared;
using System;
using System.Linq;
using System.Reflection;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.LocalDatabase;

public class LiteDb<T> where T : LiteDbItem
{
    /// <summary>
    /// Errors from the lazy open are logged and turned into null, which SafeExecute then reports as
    /// a missing database.
    /// </summary>
    public LiteDatabase Database
    {
        get
        {
            try
            {
                return _database.Value;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Cannot get database object");
                return null;
            }
        }
    }

    private readonly string _databaseName;
    private readonly ILogger _logger;

    private readonly ThreadSafeLazyFactory<LiteDatabase> _database;
    private LiteDatabase _opened;
    private readonly string _orderFieldName;

    public LiteDb(string filePath, string databaseName, ILogger logger)
    {
        _databaseName = databaseName;
        _logger = logger;
        // Read once from T's OrderField attribute. It is null when T has none, which leaves rows
        // in the store's natural order and creates no index.
        _orderFieldName = typeof(T).GetCustomAttribute<OrderFieldAttribute>()?.NameOfOrderField;

        var fullPath = Path.Combine(filePath, databaseName);

        _database = new ThreadSafeLazyFactory<LiteDatabase>(() =>
        {
            var liteDb = new LiteDatabase(fullPath);
            if (_orderFieldName != null)
            {
                liteDb.GetCollection(_databaseName).EnsureIndex(_orderFieldName);
            }

            // Kept separately so DisposeDatabase closes the file only if it was actually opened.
            return _opened = liteDb;
        });
    }

    public void Add(T item)
    {
        ExecuteOnCollection(col => col.Insert(item));
    }

    public BsonValue Insert(T item)
    {
        return GetFomCollection(col => col.Insert(item));
    }

    public void Update(T item)
    {
        ExecuteOnCollection(col => col.Update(item));
    }

    public T Get(Guid id)
    {
        return GetFomCollection(col => col.FindById(id));
    }

    public T[] GetWhere(string field, object value)
    {
        return GetFomCollection(col => col.Find(Query.EQ(field, new BsonValue(value))).SafeToArray());
    }

    public T[] GetList(int limit = int.MaxValue, int skip = 0)
    {
        var results = GetFomCollection(col =>
        {
            // Example: for InAppNotificationDataDto this sorts by Created descending, so skip 0
            // and limit 20 return the 20 newest rows.
            var query = _orderFieldName == null
                ? Query.All()
                : Query.All(_orderFieldName, Query.Descending);
            return col.Find(query, skip, limit).SafeToArray();
        });
        return results.SafeToArray();
    }

    public void Delete(Guid id)
    {
        ExecuteOnCollection(col => col.Delete(id));
    }

    public void DeleteAll()
    {
        ExecuteOnCollection(col => col.DeleteAll());
    }

    public void DeleteWhere(Func<T, bool> filter)
    {
        // Loads every row in sort order and applies the predicate in memory. Each id is read from
        // the serialized document's _id, which LiteDB's mapper fills from the Id property.
        var itemsToDelete = GetList()
            ?.Where(it => filter.Invoke(it))
            .Select(item => BsonMapper.Global.Serialize(item)["_id"])
            .ToArray() ?? [];

        if (itemsToDelete.Length == 0)
        {
            return;
        }

        ExecuteOnCollection(col =>
        {
            // All the deletes run in one transaction and are committed together.
            Database.BeginTrans();
            foreach (var itemToDelete in itemsToDelete)
            {
                col.Delete(itemToDelete);
            }
            Database.Commit();
        });
    }

    public void DisposeDatabase() => _opened?.Dispose();

    private TResult GetFomCollection<TResult>(Func<ILiteCollection<T>, TResult> funcOnCol)
    {
        if (funcOnCol == null)
        {
            throw new ArgumentNullException(nameof(funcOnCol));
        }

        // Reads the Database property on every call, so a failed open yields the default here
        // instead of throwing.
        return SafeExecute(Database, (db) =>
        {
            var col = db.GetCollection<T>(_databaseName);
            return funcOnCol.Invoke(col);
        });
    }

    private void ExecuteOnCollection(Action<ILiteCollection<T>> actionOnCol)
    {
        if (actionOnCol == null)
        {
            throw new ArgumentNullException(nameof(actionOnCol));
        }

        // Wraps the action in a function so that writes share the same null and exception handling
        // as reads.
        Func<ILiteCollection<T>, bool> funcOnCol = col =>
        {
            actionOnCol(col);
            return true;
        };

        GetFomCollection(funcOnCol);
    }

    private TResult SafeExecute<TDataBase, TResult>(TDataBase database, Func<TDataBase, TResult> action) where TDataBase : IDisposable
    {
        try
        {
            if (database == null)
            {
                _logger.LogWarning("Database object not provided");
                return default(TResult);
            }

            return action(database);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to call {DatabaseName}", _databaseName);
            return default(TResult);
        }
    }
}

public class LiteDbItem
{
    /// <summary>
    /// LiteDB's default mapping stores this as the document key _id.
    /// </summary>
    public Guid Id { get; set; }
}

public class OrderFieldAttribute : Attribute
{
    /// <summary>
    /// Name of the property that LiteDb indexes and sorts by, in descending order.
    /// </summary>
    public readonly string NameOfOrderField;

    public OrderFieldAttribute(string nameOfOrderField)
    {
        NameOfOrderField = nameOfOrderField;
    }
}
