/*
 * Reads TPieceVentePied rows by NumPiece through IDatabase with a parameterized OleDb query. Each
 * lookup keeps only the first row (TOP 1) and returns null when none match.
 */
using TorvoLin.Entities.GP;
using TorvoLin.Lib;
using System.Data;
using System.Data.OleDb;

namespace TorvoLin.Repositories.GP
{
    public class TPieceVentePiedRepository
    {
        private readonly IDatabase _database;

        public TPieceVentePiedRepository(IDatabase database)
        {
            this._database = database;
        }

        public IDictionary<string, object>? GetCodeClientAndNomClientByNumPiece(string numPiece) 
        {
            IDictionary<string, object>? result = null; 

            string sql = "SELECT TOP 1 CodeClient, NomClient FROM TPieceVentePied WHERE NumPiece = @numpiece";
            // OleDb binds parameters by position, not by name, so the list order must follow the
            // placeholders in the SQL; the value is sent as VarChar of size 100.
            IList<IDictionary<string, object>>? resultat = this._database.ExecuteQuery(sql, new List<IDbDataParameter>
            {
                new OleDbParameter("@numpiece", OleDbType.VarChar, 100) { Value = numPiece }
            });

            // Returns the raw column dictionary (CodeClient, NomClient) rather than a mapped
            // entity; a null list or an empty result gives null.
            if (resultat != null && resultat.Count > 0)
            {
                result = resultat[0];
            }
            return result;
        }


        public TPieceVentePied? GetOneById(string numPiece)
        {
            TPieceVentePied? result = null; 

            string sql = "SELECT TOP 1 * FROM TPieceVentePied WHERE NumPiece = @NumPiece";
            IList<IDictionary<string, object>> resultat = this._database.ExecuteQuery(sql, new List<IDbDataParameter>
            {
                new OleDbParameter("@NumPiece", OleDbType.VarChar, 100) { Value = numPiece }
            });
            if (resultat.Count > 0)
            {
                result = MapFromDataRow(resultat[0]);
            }
            return result;
        }


        /// <summary>
        /// Column names must match TPieceVentePied property names for MapUtil to fill them; any
        /// other property stays at its default.
        /// </summary>
        static TPieceVentePied MapFromDataRow(IDictionary<string, object> row)
        {
            return MapUtil.MapDictionaryToObject<TPieceVentePied>(row);
        }
    }
}
