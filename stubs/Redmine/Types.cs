// Stand-in for redmine-net-api's Types: the issue, upload and name records the crash report
// fills in, each written as Redmine's XML and read back from the server's answer.
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Redmine.Net.Api.Internals;

namespace Redmine.Net.Api.Types
{
    public class IdentifiableName
    {
        public int Id { get; set; }
    }

    public class Project : IdentifiableName
    {
    }

    public class Watcher : IdentifiableName
    {
    }

    public class Upload : IRedmineXml
    {
        public string Token { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
        public string ContentType { get; set; }

        public string CollectionName { get { return "uploads"; } }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("upload");
            writer.WriteElementString("token", Token);
            writer.WriteElementString("filename", FileName);
            writer.WriteElementString("description", Description);
            writer.WriteElementString("content_type", ContentType);
            writer.WriteEndElement();
        }

        public void ReadXml(XElement element)
        {
            // Only the token is read back; the library's Upload also reads the other fields of the
            // answer.
            Token = (string)element.Element("token");
        }
    }

    public class Issue : IRedmineXml
    {
        public int Id { get; set; }
        public Project Project { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public IdentifiableName AssignedTo { get; set; }
        public bool IsPrivate { get; set; }
        public IList<Watcher> Watchers { get; set; }
        public IList<Upload> Uploads { get; set; }

        public string CollectionName { get { return "issues"; } }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("issue");
            if (Project != null)
                writer.WriteElementString("project_id", Project.Id.ToString());
            writer.WriteElementString("subject", Subject);
            writer.WriteElementString("description", Description);
            if (AssignedTo != null)
                writer.WriteElementString("assigned_to_id", AssignedTo.Id.ToString());
            writer.WriteElementString("is_private", IsPrivate ? "true" : "false");
            if (Watchers != null)
            {
                writer.WriteStartElement("watcher_user_ids");
                writer.WriteAttributeString("type", "array");
                foreach (var watcher in Watchers)
                    writer.WriteElementString("id", watcher.Id.ToString());
                writer.WriteEndElement();
            }
            if (Uploads != null)
            {
                writer.WriteStartElement("uploads");
                writer.WriteAttributeString("type", "array");
                foreach (var upload in Uploads)
                    upload.WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        public void ReadXml(XElement element)
        {
            // Only id, subject and description are read back; the library's Issue also fills in
            // project, assigned user, watchers and the other fields the server sends.
            Id = (int?)element.Element("id") ?? 0;
            Subject = (string)element.Element("subject");
            Description = (string)element.Element("description");
        }
    }
}
