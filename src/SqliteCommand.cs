/*
 * Wraps an SQLiteCommand that SetCmd must supply before CommandText or ExecuteReader is used;
 * ExecuteReader sets the query text and hands that same command to a new reader.
 */
using SQLite;

public class SqliteCommand
{
  private SQLiteCommand _command;

  public SqliteCommand()
  {
  }

  public string CommandText
  {
    get { return _command.CommandText; }
    set { _command.CommandText = value; }
  }

  public void SetCmd(SQLiteCommand cmd)
  {
    _command = cmd;
  }

  public SqliteDataReader ExecuteReader(string quary)
  {
    SqliteDataReader reader = new global::SqliteDataReader();
    _command.CommandText = quary;
    reader.SetCmd(_command);
    return reader;
  }

  public void Dispose()
  {
  }
}
