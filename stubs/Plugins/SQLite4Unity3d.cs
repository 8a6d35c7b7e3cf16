// Stand-in for the SQLite4Unity3d plugin: the table classes import its namespace and call nothing in it.
namespace SQLite4Unity3d
{
}
