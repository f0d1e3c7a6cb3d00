/// <summary>
/// Read access to one SQLite file through the game's SqliteConnection: a whole table, or the rows
/// that meet one condition. Each query hands back a SqliteDataReader before its first row; a
/// missing table throws SQLite.SQLiteException, a missing row gives a reader whose Read is false.
/// </summary>
public class SqliteAccessCS
{
    private SqliteConnection dbConnection;

    public SqliteAccessCS(string connectionString)
    {
        dbConnection = new SqliteConnection(connectionString);
        dbConnection.Open();
    }

    public SqliteDataReader ReadFullTable(string tableName)
    {
        return ExecuteQuery("SELECT * FROM " + tableName);
    }

    /// <summary>
    /// Rows of tableName whose column wCol compares by wOpr (" = ") with wValue. Callers write the
    /// value as an SQL literal ("'" + id + "'"); its text is bound to the query as a parameter.
    /// </summary>
    public SqliteDataReader SelectWhereSingle(string tableName, string itemToSelect, string wCol, string wOpr, string wValue)
    {
        SqliteDataReader reader = ExecuteQuery("SELECT " + itemToSelect + " FROM " + tableName + " WHERE " + wCol + wOpr + "?");
        if (wValue.Length >= 2 && wValue[0] == '\'' && wValue[wValue.Length - 1] == '\'')
        {
            wValue = wValue.Substring(1, wValue.Length - 2).Replace("''", "'");
        }
        reader.Bind(wValue);
        return reader;
    }

    private SqliteDataReader ExecuteQuery(string sqlQuery)
    {
        SqliteCommand dbCommand = dbConnection.CreateCommand();
        dbCommand.CommandText = sqlQuery;
        return dbCommand.ExecuteReader(sqlQuery);
    }
}
