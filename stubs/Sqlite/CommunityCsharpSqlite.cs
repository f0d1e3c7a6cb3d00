// Stand-in for the Community.CsharpSqlite package: the game only imports the namespace.
namespace Community.CsharpSqlite { }
