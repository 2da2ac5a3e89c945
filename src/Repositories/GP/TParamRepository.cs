/*
 * Reads and bumps single settings and document counters in the TParam table through the injected
 * IDatabase, using ExecuteScalar for reads and ExecuteNonQuery for increments. A read followed by
 * an increment is two separate calls, and they share a transaction only when one is open on that
 * IDatabase instance.
 */
namespace TorvoLin.Repositories.GP
{
    public class TParamRepository
    {
        private readonly IDatabase _database;

        public TParamRepository(IDatabase database)
        {
            _database = database;
        }

        /// <summary>
        /// Gives null when the query returns no row, while a database NULL becomes an empty string
        /// through ToString.
        /// </summary>
        public string SelectTopCollectifClient() => _database.ExecuteScalar("SELECT CollectifClient FROM TParam")?.ToString();

        public object SelectDernNum(string type)
        {
            // The type is spliced into the column name, so only letters and digits pass. For
            // example, "CC" reads DernNumCC, and null reads the bare DernNum column.
            if (type != null && !type.All(char.IsLetterOrDigit))
            {
                throw new ArgumentException("Type de numérotation invalide", nameof(type));
            }
            return _database.ExecuteScalar("SELECT DernNum" + type + " FROM TParam");
        }

        public string GetCodeJourn() => _database.ExecuteScalar("SELECT JournVente FROM TParam")?.ToString();

        /// <summary>
        /// A missing row or a non-numeric value fails TryParse and throws FormatException instead
        /// of returning zero.
        /// </summary>
        public int GetIDDepot() => int.TryParse(_database.ExecuteScalar("SELECT IdDepot FROM TParam")?.ToString(), out int ret) ? ret : throw new FormatException();

        public int DernierNumCommande() => int.TryParse(_database.ExecuteScalar("SELECT DernNumCC FROM TParam")?.ToString(), out int ret) ? ret : throw new FormatException();

        public int DernierNumFacture() => int.TryParse(_database.ExecuteScalar("SELECT DernNumFA FROM TParam")?.ToString(), out int ret) ? ret : throw new FormatException();

        /// <summary>
        /// Adds increment to the stored counter: with DernNumCC at 120, passing
        /// 3 stores 123. The UPDATE has no WHERE, so every TParam row changes and the return value
        /// is the affected row count.
        /// </summary>
        public int IncrementDernNumCC(int increment) => _database.ExecuteNonQuery($"UPDATE TParam SET DernNumCC = DernNumCC + {increment}");

        public int IncrementDernNumIN(int increment) => _database.ExecuteNonQuery($"UPDATE TParam SET DernNumIN = DernNumIN + {increment}");

        public int IncrementDernNumFA(int increment) => _database.ExecuteNonQuery($"UPDATE TParam SET DernNumFA = DernNumFA + {increment}");
    }
}
