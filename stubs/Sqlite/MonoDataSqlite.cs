// Stand-in for the Mono.Data.Sqlite package: the game only imports the namespace (its readers bind to the global SqliteDataReader).
namespace Mono.Data.Sqlite { }
