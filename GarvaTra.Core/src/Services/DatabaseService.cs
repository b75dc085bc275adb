/*
 * Opens a SQLite database at the given path through an async connection and makes sure three
 * tables exist when the service is built.
 */
using System;
using SQLite.Net;
using SQLite.Net.Async;
using SQLite.Net.Interop;
using GarvaTra.Core.Persistence;
using GarvaTra.Core.Persistence.Model;

namespace GarvaTra.Core.Services
{
    public class DatabaseService
    {
        public SQLiteAsyncConnection Connection { get; set; }

        public DatabaseService(ISQLitePlatform platform, string path)
        {
            Func<SQLiteConnectionWithLock> getConnection = () =>
            {
                // false stores DateTime values as text rather than as ticks.
                var sqlConnString = new SQLiteConnectionString(path,false);
                return new
                    SQLiteConnectionWithLock(platform, sqlConnString);
            };

            Connection = new SQLiteAsyncConnection(getConnection);
            CreateTables();
        }

        void CreateTables() {
            // Wait blocks the constructor until each table exists, one after another.
            Connection.CreateTableAsync<Address>().Wait();
            Connection.CreateTableAsync<Booking>().Wait();
            Connection.CreateTableAsync<CurrentOffer>().Wait();
        }


    }
}
