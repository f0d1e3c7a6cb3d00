// Stand-in for Steamworks.NET's SteamUser: answers as a client that is not logged on to Steam,
// whose user id is the nil id 0.
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return new CSteamID(0);
        }
    }
}
