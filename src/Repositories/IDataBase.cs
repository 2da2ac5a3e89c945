/*
 * Contract for a database wrapper that runs commands, scalar reads and row queries with optional
 * parameters, and exposes explicit transaction control.
 */
using System.Data;
using System.Data.OleDb;

namespace TorvoLin.Repositories
{
    public interface IDatabase
    {
        int ExecuteNonQuery(string query, ICollection<IDbDataParameter>? parameters = null);
        /// <summary>
        /// Overload for a query that binds a single parameter.
        /// </summary>
        object ExecuteScalar(string query, IDbDataParameter parameter);
        object ExecuteScalar(string query, ICollection<IDbDataParameter>? parameters = null);
        IList<IDictionary<string, object>> ExecuteQuery(string query, ICollection<IDbDataParameter>? parameters = null);
        bool IsInTransaction();
        void BeginTransaction();
        void CommitTransaction();
        void RollbackTransaction();
    }
}
