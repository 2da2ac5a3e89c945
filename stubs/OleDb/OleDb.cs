// Stand-in for System.Data.OleDb with the Access (ACE) provider, both Windows-only. It hands on to
// Microsoft.Data.Sqlite: the connection string's Data Source is opened as a SQLite file, and the SQL
// written for Access is run as Access runs it:
// - parameters bind by position, one per distinct @name in order of first use and one per "?";
//   extra values are ignored, and a null value counts as not given, as with the Access provider;
// - SELECT TOP n, "&" to join strings, "..." string literals, LCase(), and LIKE with %, _ and
//   [0-9]-style sets, ignoring case;
// - a BOOLEAN column reads back as bool and a DATETIME column as DateTime, as Yes/No and date
//   columns do from Access; a DBDate parameter keeps the date alone.
// Only the members that TorvoLin calls are here.
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb;

public enum OleDbType
{
    Boolean,
    DBDate,
    Decimal,
    Double,
    Integer,
    LongVarChar,
    SmallInt,
    VarChar
}

public sealed class OleDbConnection : IDisposable
{
    internal SqliteConnection Sqlite { get; }

    public OleDbConnection(string connectionString)
    {
        var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
        Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder
        {
            DataSource = (string)builder["Data Source"],
            Mode = SqliteOpenMode.ReadWrite
        }.ToString());
    }

    public void Open()
    {
        Sqlite.Open();
        Sqlite.CreateFunction("LCase", (string? text) => text?.ToLowerInvariant());
        Sqlite.CreateFunction("like", (string? pattern, string? text) => pattern == null || text == null ? null : (bool?)Like(pattern, text));
    }

    public void Close() => Sqlite.Close();

    public void Dispose() => Sqlite.Dispose();

    public OleDbTransaction BeginTransaction() => new(Sqlite.BeginTransaction());

    public OleDbCommand CreateCommand() => new(string.Empty, this);

    /// <summary>
    /// Access's LIKE: % for any run of characters, _ for one, [a-z] or [!a-z] for a set; case is
    /// ignored.
    /// </summary>
    private static bool Like(string pattern, string text)
    {
        var regex = new StringBuilder("^");
        for (int i = 0; i < pattern.Length; i++)
        {
            int end = pattern[i] == '[' ? pattern.IndexOf(']', i + 1) : -1;
            if (pattern[i] == '%')
                regex.Append(".*");
            else if (pattern[i] == '_')
                regex.Append('.');
            else if (end > i + 1)
            {
                string set = pattern.Substring(i + 1, end - i - 1).Replace(@"\", @"\\");
                regex.Append('[').Append(set.StartsWith('!') ? "^" + set[1..] : set).Append(']');
                i = end;
            }
            else
                regex.Append(Regex.Escape(pattern[i].ToString()));
        }
        return Regex.IsMatch(text, regex.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
    }
}

public sealed class OleDbTransaction
{
    internal SqliteTransaction Sqlite { get; }

    internal OleDbTransaction(SqliteTransaction transaction) => Sqlite = transaction;

    public void Commit() => Sqlite.Commit();

    public void Rollback() => Sqlite.Rollback();
}

public sealed class OleDbCommand : IDisposable
{
    private static readonly Regex Top = new(@"^\s*SELECT\s+TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);

    private readonly OleDbConnection connection;
    private readonly OleDbTransaction? transaction;
    private SqliteCommand? command;
    private OleDbDataReader? reader;

    public OleDbCommand(string query, OleDbConnection connection) : this(query, connection, null)
    {
    }

    public OleDbCommand(string query, OleDbConnection connection, OleDbTransaction? transaction)
    {
        CommandText = query;
        this.connection = connection;
        this.transaction = transaction;
    }

    public string CommandText { get; set; }

    public OleDbParameterCollection Parameters { get; } = new();

    public void Prepare() => Build().Prepare();

    public int ExecuteNonQuery() => Build().ExecuteNonQuery();

    /// <summary>
    /// Null when there is no row, DBNull when the first column is NULL.
    /// </summary>
    public object? ExecuteScalar()
    {
        OleDbDataReader rows = ExecuteReader();
        return rows.Read() ? rows.GetValue(0) : null;
    }

    public OleDbDataReader ExecuteReader()
    {
        SqliteCommand sqlite = Build();
        reader = new OleDbDataReader(sqlite.ExecuteReader());
        return reader;
    }

    public void Dispose()
    {
        reader?.Dispose();
        command?.Dispose();
    }

    private SqliteCommand Build()
    {
        Dispose();
        string sql = Translate(CommandText, out int parameterCount);
        Match top = Top.Match(sql);
        if (top.Success)
            sql = "SELECT " + sql[top.Length..].TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value;
        if (Parameters.Count < parameterCount || Enumerable.Range(0, parameterCount).Any(i => Parameters[i].Value == null))
            throw new InvalidOperationException("No value given for one or more required parameters.");

        command = connection.Sqlite.CreateCommand();
        command.Transaction = transaction?.Sqlite;
        command.CommandText = sql;
        for (int i = 0; i < parameterCount; i++)
            command.Parameters.AddWithValue("@p" + (i + 1), Parameters[i].SqliteValue);
        return command;
    }

    /// <summary>
    /// Rewrites Access SQL for SQLite outside string literals and [names]: each distinct @name and
    /// each ? becomes @p1, @p2… in order of first use, & becomes ||, and "text" becomes 'text'.
    /// </summary>
    private static string Translate(string sql, out int parameterCount)
    {
        var names = new List<string?>();
        var result = new StringBuilder();
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c is '\'' or '[')
            {
                int end = sql.IndexOf(c == '[' ? ']' : '\'', i + 1);
                result.Append(sql, i, end - i + 1);
                i = end;
            }
            else if (c == '"')
            {
                int end = sql.IndexOf('"', i + 1);
                result.Append('\'').Append(sql[(i + 1)..end].Replace("'", "''")).Append('\'');
                i = end;
            }
            else if (c == '&')
                result.Append("||");
            else if (c == '?')
            {
                names.Add(null);
                result.Append("@p").Append(names.Count);
            }
            else if (c == '@')
            {
                int end = i + 1;
                while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_'))
                    end++;
                string name = sql[i..end];
                int index = names.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    names.Add(name);
                    index = names.Count - 1;
                }
                result.Append("@p").Append(index + 1);
                i = end - 1;
            }
            else
                result.Append(c);
        }
        parameterCount = names.Count;
        return result.ToString();
    }
}

public sealed class OleDbParameterCollection
{
    private readonly List<OleDbParameter> parameters = [];

    public int Count => parameters.Count;

    public OleDbParameter this[int index] => parameters[index];

    public void AddRange(Array values)
    {
        foreach (OleDbParameter parameter in values)
            parameters.Add(parameter);
    }
}

public sealed class OleDbParameter : IDbDataParameter
{
    private readonly OleDbType type;

    public OleDbParameter(string name, OleDbType dataType) : this(name, dataType, 0)
    {
    }

    public OleDbParameter(string name, OleDbType dataType, int size)
    {
        ParameterName = name;
        type = dataType;
        Size = size;
    }

    public string ParameterName { get; [param: AllowNull] set; }
    public object? Value { get; set; }
    public byte Precision { get; set; }
    public byte Scale { get; set; }
    public int Size { get; set; }
    public DbType DbType { get; set; }
    public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
    public bool IsNullable => true;
    public string SourceColumn { get; [param: AllowNull] set; } = string.Empty;
    public DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

    internal object? SqliteValue => Value switch
    {
        DateTime date when type == OleDbType.DBDate => date.Date,
        decimal number => (double)number,
        _ => Value
    };
}

public sealed class OleDbDataReader : IDisposable
{
    private readonly SqliteDataReader reader;

    internal OleDbDataReader(SqliteDataReader reader) => this.reader = reader;

    public bool HasRows => reader.HasRows;

    public int FieldCount => reader.FieldCount;

    public bool Read() => reader.Read();

    public string GetName(int ordinal) => reader.GetName(ordinal);

    public object GetValue(int ordinal)
    {
        if (reader.IsDBNull(ordinal))
            return DBNull.Value;
        return reader.GetDataTypeName(ordinal).ToUpperInvariant() switch
        {
            "BOOLEAN" => reader.GetBoolean(ordinal),
            "DATETIME" => reader.GetDateTime(ordinal),
            _ => reader.GetValue(ordinal)
        };
    }

    public void Dispose() => reader.Dispose();
}
