// Stand-in for redmine-net-api's Internals: writes an object as Redmine's XML and reads the
// server's answer back into one.
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Redmine.Net.Api.Internals
{
    public interface IRedmineXml
    {
        /// <summary>Plural name in the REST path, e.g. "issues".</summary>
        string CollectionName { get; }

        void WriteXml(XmlWriter writer);

        void ReadXml(XElement element);
    }

    public static class RedmineSerialization
    {
        public static byte[] ToXml(IRedmineXml obj)
        {
            var stream = new MemoryStream();
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                obj.WriteXml(writer);
            }
            return stream.ToArray();
        }

        public static T FromXml<T>(string xml) where T : IRedmineXml, new()
        {
            var obj = new T();
            obj.ReadXml(XElement.Parse(xml));
            return obj;
        }
    }
}
