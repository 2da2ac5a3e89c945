/*
 * Runs SQLite commands on a database file and returns an affected-row count, a single scalar, or
 * rows as column-name dictionaries. Inside a transaction, commands use the shared connection;
 * otherwise each call opens and disposes its own. BeginTransaction opens the shared connection,
 * since this class has no separate open method, and CommitTransaction or RollbackTransaction
 * closes it. The class can also create a log database file with a logs table, and can test whether
 * another connection holds a lock on a file.
 */
using TorvoLin.Exceptions.Database;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace TorvoLin.Repositories
{
    public class SqLiteDatabase : IDatabase
    {
        /// <summary>
        /// Holds a file path rather than a full connection string. It is checked with File.Exists,
        /// and each connection prefixes it with Data Source= and appends Version=3.
        /// </summary>
        public string connectionString { get; private set; }
        /// <summary>
        /// Non-null exactly while a transaction is open; the execute methods check it to pick the
        /// shared connection.
        /// </summary>
        protected SQLiteTransaction dbTransaction;
        protected SQLiteConnection dbConnection;
        public SqLiteDatabase(string connectionString) => this.connectionString = connectionString;

        /// <summary>
        /// An existing file is kept as it is. Otherwise CreateFile makes a new empty file and the
        /// logs table is created on it.
        /// </summary>
        public void CreateDbLogIfNotExist()
        {
            if (File.Exists(connectionString))
            {
                return;
            }
            SQLiteConnection.CreateFile(connectionString);

            using var con = new SQLiteConnection("Data Source=" + connectionString + ";Version=3;");
            con.Open();
            using (SQLiteCommand cmd = con.CreateCommand())
            {
                // id is an INTEGER PRIMARY KEY with AUTOINCREMENT, so an insert that omits id gets
                // a new value that is not reused after deletes. The timestamp, level and message
                // columns must always be supplied.
                cmd.CommandText = "CREATE TABLE \"logs\" (\"id\" INTEGER,\"timestamp\" TEXT NOT NULL,\"level\" TEXT NOT NULL,\"message\" TEXT NOT NULL, PRIMARY KEY(\"id\" AUTOINCREMENT))";
                cmd.ExecuteNonQuery();
            }
        }

        public static bool IsDatabaseLocked(string connectionString)
        {
            // Starts as true, so any SQLiteException raised in the try leaves the result as
            // locked.
            bool isLocked = true;
            var connection = new SQLiteConnection("Data Source=" + connectionString + ";Version=3;" + "journal mode=Off");
            // Open runs outside the try, so a file that cannot be opened throws to the caller
            // instead of being reported as locked.
            connection.Open();
            try
            {
                var exclusiveLockCommand = connection.CreateCommand();
                // BEGIN EXCLUSIVE succeeds only when no other connection holds a lock on the file.
                // Otherwise it throws SQLiteException, the catch swallows it, and the method
                // returns true.
                exclusiveLockCommand.CommandText = "BEGIN EXCLUSIVE";
                exclusiveLockCommand.CommandTimeout = 0;
                exclusiveLockCommand.ExecuteNonQuery();

                // COMMIT releases the exclusive lock at once, so a successful probe leaves the
                // file as it found it.
                var commitCommand = connection.CreateCommand();
                commitCommand.CommandText = "COMMIT";
                commitCommand.ExecuteNonQuery();

                isLocked = false;
            }
            catch (SQLiteException)
            {
            }
            finally
            {
                // Closed in finally, so the probe connection is released whether or not the lock
                // was obtained.
                connection.Close();
            }
            return isLocked;
        }

        public int ExecuteNonQuery(string query, ICollection<IDbDataParameter> parameters = null)
        {
            int rowCount = -1;
            if (dbTransaction != null)
            {
                // A transaction without its connection cannot run a command, so the call stops
                // before building one.
                if (dbConnection == null)
                {
                    throw new ConnexionNonExistanteException();
                }
                using SQLiteCommand cmd = new(query, dbConnection, dbTransaction);
                if (parameters != null)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                    cmd.Prepare();
                }
                rowCount = cmd.ExecuteNonQuery();
            }
            else
            {
                using SQLiteConnection transactionLessConnection = new("Data Source=" + connectionString + ";Version=3;");
                transactionLessConnection.Open();
                using SQLiteCommand cmd = new(query, transactionLessConnection);
                if (parameters != null)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                }
                rowCount = cmd.ExecuteNonQuery();
            }

            return rowCount;
        }

        public object ExecuteScalar(string query, IDbDataParameter parameter)
        {
            // Wraps the single parameter in a one-element collection and delegates to the overload
            // below.
            return ExecuteScalar(query, [parameter]);
        }

        public object ExecuteScalar(string query, ICollection<IDbDataParameter> parameters = null)
        {
            object obj = null;
            if (dbTransaction != null)
            {
                if (dbConnection == null)
                {
                    throw new ConnexionNonExistanteException();
                }
                using SQLiteCommand cmd = new(query, dbConnection, dbTransaction);
                if (parameters != null)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                    cmd.Prepare();
                }
                // Returns the first column of the first row, or null when the query returns no
                // row.
                obj = cmd.ExecuteScalar();
            }
            else
            {
                using SQLiteConnection transactionLessConnection = new("Data Source=" + connectionString + ";Version=3;");
                transactionLessConnection.Open();
                using SQLiteCommand cmd = new(query, transactionLessConnection);
                if (parameters != null)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                    cmd.Prepare();
                }
                obj = cmd.ExecuteScalar();
            }

            return obj;
        }

        public IList<IDictionary<string, object>> ExecuteQuery(string query, ICollection<IDbDataParameter> parameters = null)
        {
            IList<IDictionary<string, object>> objects = [];
            if (dbTransaction != null)
            {
                if (dbConnection == null)
                {
                    throw new ConnexionNonExistanteException("Une transaction est en cours mais aucune connexion n'est ouverte");
                }
                using SQLiteCommand cmd = new(query, dbConnection, dbTransaction);
                if (parameters != null)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                    cmd.Prepare();
                }
                using var sqLiteDataReader = cmd.ExecuteReader();

                // With no rows the list stays empty, so callers get an empty list rather than
                // null.
                if (sqLiteDataReader.HasRows)
                {
                    IDictionary<string, object> keyValues;
                    while (sqLiteDataReader.Read())
                    {
                        keyValues = new Dictionary<string, object>();
                        for (int i = 0; i < sqLiteDataReader.FieldCount; i++)
                        {
                            // Keys are the result's column names, so two columns with the same
                            // name make Add throw ArgumentException.
                            keyValues.Add(sqLiteDataReader.GetName(i), sqLiteDataReader.GetValue(i));
                        }
                        objects.Add(keyValues);
                    }
                }
            }
            else
            {
                using SQLiteConnection transactionLessConnection = new("Data Source=" + connectionString + ";Version=3;");
                transactionLessConnection.Open();
                using SQLiteCommand cmd = transactionLessConnection.CreateCommand();
                cmd.CommandText = query;
                if (parameters != null)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                    cmd.Prepare();
                }
                var sqLiteDataReader = cmd.ExecuteReader();
                if (sqLiteDataReader.HasRows)
                {
                    IDictionary<string, object> keyValues;
                    while (sqLiteDataReader.Read())
                    {
                        keyValues = new Dictionary<string, object>();
                        for (int i = 0; i < sqLiteDataReader.FieldCount; i++)
                        {
                            keyValues.Add(sqLiteDataReader.GetName(i), sqLiteDataReader.GetValue(i));
                        }
                        objects.Add(keyValues);
                    }
                }
            }
            return objects;
        }

        public bool IsInTransaction()
        {
            return dbTransaction != null;
        }

        public void BeginTransaction()
        {
            // Transactions do not nest: a second Begin before Commit or Rollback throws.
            if (IsInTransaction())
            {
                throw new TransactionAlreadyExistException();
            }

            // Opens the shared connection that the execute methods use until Commit or Rollback
            // releases it.
            if (dbConnection == null)
            {
                dbConnection = new("Data Source=" + connectionString + ";Version=3;");
                dbConnection.Open();
            }
            dbTransaction = dbConnection.BeginTransaction();
        }

        public void CommitTransaction()
        {
            // Clearing both fields ends the transaction, so IsInTransaction turns false and the
            // next BeginTransaction opens a new connection.
            dbTransaction?.Commit();
            dbTransaction = null;

            if (dbConnection != null)
            {
                dbConnection.Close();
                dbConnection.Dispose();
                dbConnection = null;
            }
        }

        public void RollbackTransaction()
        {
            // Same teardown as CommitTransaction. With no open transaction, Rollback is skipped
            // and only the connection is released.
            dbTransaction?.Rollback();
            dbTransaction = null;

            if (dbConnection != null)
            {
                dbConnection.Close();
                dbConnection.Dispose();
                dbConnection = null;
            }
        }
    }
}
