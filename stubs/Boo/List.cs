// Stand-in for the Boo runtime's Boo.Lang.List<T>: the .NET generic list under Boo's name.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}
