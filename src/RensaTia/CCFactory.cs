using System.IO;
using System.Xml;
using MiraFen;

namespace RensaTia
{
    /// <summary>
    /// The game's script factory: the engine's own statements plus this namespace's actions,
    /// events and proxies; a script is the file Script/&lt;id&gt;.xml of the game data.
    /// </summary>
    public class CCFactory : Factory
    {
        public CCFactory()
        {
            Register("RensaTia");
        }

        public override XmlNode LoadScript(int id)
        {
            string path = Path.Combine(Path.Combine(Config.CccDataPath, "Script"), id + ".xml");
            if (!File.Exists(path))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc.DocumentElement;
        }
    }
}
