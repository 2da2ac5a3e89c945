/*
 * Runs OLE DB commands against a database file through the ACE provider. It returns an
 * affected-row count, the first column of the first row, or every row as a column-name-to-value
 * dictionary. While a transaction is open, each command runs on the shared connection inside it;
 * otherwise each call opens its own connection and disposes it when the call returns. The expected
 * order is BeginTransaction, then any number of execute calls, then CommitTransaction or
 * RollbackTransaction, both of which close and drop the shared connection.
 */
using TorvoLin.Exceptions.Database;
using System.Data;
using System.Data.OleDb;
using System.Runtime.Versioning;

namespace TorvoLin.Repositories
{
    /// <summary>
    /// System.Data.OleDb works only on Windows, so this attribute lets the platform analyzer flag
    /// calls from other targets.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class OleDatabase(string oleDbDatabase) : IDatabase
    {
        /// <summary>
        /// The path is wrapped in double quotes inside Data Source, so a path containing spaces or
        /// semicolons stays one value.
        /// </summary>
        private readonly string connectionString = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=""" + oleDbDatabase + @"""";
        /// <summary>
        /// Non-null exactly while a transaction is open. Every execute method checks it to choose
        /// between the shared connection and a per-call one.
        /// </summary>
        protected OleDbTransaction dbTransaction;
        /// <summary>
        /// The shared connection used by the transaction, set by OpenConnection or by
        /// BeginTransaction when none is open.
        /// </summary>
        protected OleDbConnection dbConnection;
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
                using OleDbCommand dbCommand = new(query, dbConnection, dbTransaction);
                if (parameters != null)
                {
                    // OLE DB binds parameters by position, not by name, so the collection order
                    // must match the order of the ? placeholders in the query.
                    dbCommand.Parameters.AddRange(parameters.ToArray());
                    dbCommand.Prepare();
                }
                rowCount = dbCommand.ExecuteNonQuery();
            }
            else
            {
                using OleDbConnection notransactionCon = new(connectionString);
                notransactionCon.Open();
                using OleDbCommand dbCommand = new(query, notransactionCon);
                if (parameters != null)
                {
                    dbCommand.Parameters.AddRange(parameters.ToArray());
                    dbCommand.Prepare();
                }
                rowCount = dbCommand.ExecuteNonQuery();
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
                using OleDbCommand dbCommand = new(query, dbConnection, dbTransaction);
                if (parameters != null)
                {
                    dbCommand.Parameters.AddRange(parameters.ToArray());
                    dbCommand.Prepare();
                }

                // ExecuteScalar returns the first column of the first row, or null when the query
                // returns no row.
                obj = dbCommand.ExecuteScalar();
            }
            else
            {
                using OleDbConnection notransactionCon = new(connectionString);
                notransactionCon.Open();
                using OleDbCommand dbCommand = new(query, notransactionCon);
                if (parameters != null)
                {
                    dbCommand.Parameters.AddRange(parameters.ToArray());
                    dbCommand.Prepare();
                }

                obj = dbCommand.ExecuteScalar();
            }

            return obj;
        }

        public IList<IDictionary<string, object>> ExecuteQuery(string query, ICollection<IDbDataParameter> parameters = null)
        {
            IList<IDictionary<string, object>> result = [];
            if (dbTransaction != null)
            {
                if (dbConnection == null)
                {
                    throw new ConnexionNonExistanteException("Une transaction est en cours mais aucune connexion n'est ouverte");
                }
                using OleDbCommand dbCommand = new(query, dbConnection, dbTransaction);
                if (parameters != null)
                {
                    dbCommand.Parameters.AddRange(parameters.ToArray());
                    dbCommand.Prepare();
                }

                using OleDbDataReader reader = dbCommand.ExecuteReader();
                // With no rows the list stays empty, so callers get an empty list rather than
                // null.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Dictionary<string, object> dictionary = [];
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Keys are the result's column names. Two columns with the same name,
                            // such as an unaliased ID from each side of a join, make Add throw
                            // ArgumentException.
                            dictionary.Add(reader.GetName(i), reader.GetValue(i));
                        }

                        result.Add(dictionary);
                    }
                }
            }
            else
            {
                using OleDbConnection notransactionCon = new(connectionString);
                notransactionCon.Open();
                using OleDbCommand dbCommand = notransactionCon.CreateCommand();
                dbCommand.CommandText = query;
                if (parameters != null)
                {
                    dbCommand.Parameters.AddRange(parameters.ToArray());
                    dbCommand.Prepare();
                }

                OleDbDataReader reader = dbCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Dictionary<string, object> dictionary = [];
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            dictionary.Add(reader.GetName(i), reader.GetValue(i));
                        }

                        result.Add(dictionary);
                    }
                }
            }

            return result;
        }

        public void OpenConnection()
        {
            // Sets the shared connection that BeginTransaction reuses; execute calls use it only
            // once a transaction is open.
            dbConnection = new OleDbConnection(connectionString);
            dbConnection.Open();
        }

        public void CloseConnection()
        {
            // When no connection is open, this only clears the field.
            dbConnection?.Close();
            dbConnection = null;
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

            // Reuses a connection opened by OpenConnection; otherwise opens one here.
            if (dbConnection == null)
            {
                dbConnection = new OleDbConnection(connectionString);
                dbConnection.Open();
            }

            dbTransaction = dbConnection.BeginTransaction();
        }

        public void CommitTransaction()
        {
            // Clearing dbTransaction makes IsInTransaction false again. The connection is also
            // closed and disposed, so the next BeginTransaction opens a new one.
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
            // Same teardown as CommitTransaction. With no open transaction, the null-conditional
            // skips Rollback and only the connection is released.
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
