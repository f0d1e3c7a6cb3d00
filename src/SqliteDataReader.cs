using System;
using System.Reflection;
using SQLite;
using SQLitePCL;

/// <summary>
/// Forward-only reader over the rows of one query. SetCmd prepares the command's text at once, so
/// a missing table throws there; each Read steps to the next row and returns false after the last,
/// when the statement is released. Columns are read by their position, found with GetOrdinal.
/// </summary>
public class SqliteDataReader
{
    // sqlite-net keeps a command's connection private; the statement is prepared and stepped on
    // that connection's handle, through sqlite-net's public SQLite3 calls.
    private static readonly FieldInfo connField =
        typeof(SQLiteCommand).GetField("_conn", BindingFlags.Instance | BindingFlags.NonPublic);

    private sqlite3 _db;
    private sqlite3_stmt _stmt;
    private int _bindCount;

    public void SetCmd(SQLiteCommand cmd)
    {
        _db = ((SQLiteConnection)connField.GetValue(cmd)).Handle;
        _stmt = SQLite3.Prepare2(_db, cmd.CommandText);
    }

    /// <summary>
    /// Binds the next "?" of the query to a text value, before the first Read.
    /// </summary>
    public void Bind(string value)
    {
        _bindCount++;
        SQLite3.BindText(_stmt, _bindCount, value, -1, new IntPtr(-1));
    }

    public bool Read()
    {
        if (_stmt == null)
        {
            return false;
        }
        SQLite3.Result result = SQLite3.Step(_stmt);
        if (result == SQLite3.Result.Row)
        {
            return true;
        }
        SQLite3.Finalize(_stmt);
        _stmt = null;
        if (result != SQLite3.Result.Done)
        {
            throw SQLiteException.New(result, SQLite3.GetErrmsg(_db));
        }
        return false;
    }

    /// <summary>
    /// Throws IndexOutOfRangeException for a column the query does not return.
    /// </summary>
    public int GetOrdinal(string name)
    {
        int count = SQLite3.ColumnCount(_stmt);
        for (int i = 0; i < count; i++)
        {
            if (string.Equals(SQLite3.ColumnName16(_stmt, i), name, StringComparison.OrdinalIgnoreCase))
            {
                return i;
            }
        }
        throw new IndexOutOfRangeException("No column [" + name + "]");
    }

    public string GetString(int i)
    {
        return SQLite3.ColumnString(_stmt, i);
    }

    public int GetInt32(int i)
    {
        return SQLite3.ColumnInt(_stmt, i);
    }
}
