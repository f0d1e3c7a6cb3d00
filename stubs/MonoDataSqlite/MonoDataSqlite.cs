// Stand-in for Mono.Data.Sqlite: the game only imports its namespace (the readers it names are the
// game's own global SqliteDataReader), so the namespace alone is declared.
namespace Mono.Data.Sqlite
{
}
