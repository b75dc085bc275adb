/*
 * Stand-in for SQLite.Net-PCL (SQLite.Net, .Async, .Attributes, .Interop,
 * .Platform.XamarinAndroid), which no registry serves. It keeps the names the app calls and hands
 * the work on to sqlite-net-pcl.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite.Net.Interop;

namespace SQLite.Net.Interop
{
    /// <summary>The platform's native SQLite binding; sqlite-net-pcl brings its own.</summary>
    public interface ISQLitePlatform
    {
    }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroid : ISQLitePlatform
    {
    }
}

namespace SQLite.Net.Attributes
{
    // sqlite-net matches [PrimaryKey] and [AutoIncrement] by their exact type, so these two are
    // markers only: CreateTableAsync gives the Id column both through CreateFlags.
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : global::SQLite.IgnoreAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class MaxLengthAttribute : global::SQLite.MaxLengthAttribute
    {
        public MaxLengthAttribute(int length) : base(length)
        {
        }
    }
}

namespace SQLite.Net
{
    public class SQLiteConnectionString
    {
        public SQLiteConnectionString(string databasePath, bool storeDateTimeAsTicks)
        {
            DatabasePath = databasePath;
            StoreDateTimeAsTicks = storeDateTimeAsTicks;
        }

        public string DatabasePath { get; }
        public bool StoreDateTimeAsTicks { get; }
    }

    public class SQLiteConnectionWithLock : global::SQLite.SQLiteConnectionWithLock
    {
        /// <summary>
        /// The platform argument is ignored here, and sqlite-net-pcl opens the file at DatabasePath
        /// through its own native binding. In SQLite.Net-PCL, the connection makes its native calls
        /// through the platform it is given.
        /// </summary>
        public SQLiteConnectionWithLock(ISQLitePlatform platform, SQLiteConnectionString connectionString)
            : base(new global::SQLite.SQLiteConnectionString(connectionString.DatabasePath, connectionString.StoreDateTimeAsTicks))
        {
        }
    }
}

namespace SQLite.Net.Async
{
    using SQLite.Net;

    /// <summary>
    /// Runs each call on the thread pool against one connection, made on first use.
    /// </summary>
    public class SQLiteAsyncConnection
    {
        private readonly Lazy<SQLiteConnectionWithLock> connection;

        public SQLiteAsyncConnection(Func<SQLiteConnectionWithLock> getConnection)
        {
            connection = new Lazy<SQLiteConnectionWithLock>(getConnection);
        }

        internal Task<TResult> Run<TResult>(Func<global::SQLite.SQLiteConnection, TResult> work)
        {
            return Task.Run(() =>
            {
                var conn = connection.Value;
                using (conn.Lock())
                    return work(conn);
            });
        }

        public Task<global::SQLite.CreateTableResult> CreateTableAsync<T>() where T : new()
        {
            return Run(c => c.CreateTable<T>(global::SQLite.CreateFlags.ImplicitPK | global::SQLite.CreateFlags.AutoIncPK));
        }

        public Task<int> InsertAsync(object item)
        {
            return Run(c => c.Insert(item));
        }

        public Task<int> UpdateAsync(object item)
        {
            return Run(c => c.Update(item));
        }

        public Task<int> DeleteAsync(object item)
        {
            return Run(c => c.Delete(item));
        }

        public Task<int> ExecuteAsync(string query, params object[] args)
        {
            return Run(c => c.Execute(query, args));
        }

        public AsyncTableQuery<T> Table<T>() where T : new()
        {
            return new AsyncTableQuery<T>(this, c => c.Table<T>());
        }
    }

    /// <summary>
    /// A query that is built up here and run on the connection's thread when awaited.
    /// </summary>
    public class AsyncTableQuery<T> where T : new()
    {
        private readonly SQLiteAsyncConnection owner;
        private readonly Func<global::SQLite.SQLiteConnection, global::SQLite.TableQuery<T>> query;

        internal AsyncTableQuery(SQLiteAsyncConnection owner, Func<global::SQLite.SQLiteConnection, global::SQLite.TableQuery<T>> query)
        {
            this.owner = owner;
            this.query = query;
        }

        public AsyncTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new AsyncTableQuery<T>(owner, c => query(c).Where(predicate));
        }

        public AsyncTableQuery<T> OrderByDescending<TValue>(Expression<Func<T, TValue>> orderExpr)
        {
            return new AsyncTableQuery<T>(owner, c => query(c).OrderByDescending(orderExpr));
        }

        public Task<List<T>> ToListAsync()
        {
            return owner.Run(c => query(c).ToList());
        }

        public Task<T> FirstOrDefaultAsync()
        {
            return owner.Run(c => query(c).FirstOrDefault());
        }

        public Task<int> CountAsync()
        {
            return owner.Run(c => query(c).Count());
        }
    }
}
