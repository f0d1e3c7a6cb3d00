// Stand-in for Community.CsharpSqlite: the game only imports its namespace, so the namespace
// alone is declared.
namespace Community.CsharpSqlite
{
}
