/*
 * Opens the database read-only in the constructor; Open and Close do nothing, and CreateCommand
 * wraps a new command with empty text.
 */
using Community.CsharpSqlite;
using SQLite;

public class SqliteConnection
{
  private SQLiteConnection _conn;

  public SqliteConnection(string path)
  {
    _conn = new SQLiteConnection(path, SQLiteOpenFlags.ReadOnly, true);
  }

  public void Open()
  {
  }

  public SqliteCommand CreateCommand()
  {
    SqliteCommand cmd = new global::SqliteCommand();
    cmd.SetCmd(_conn.CreateCommand(string.Empty));
    return cmd;
  }

  public void Close()
  {
  }
}
