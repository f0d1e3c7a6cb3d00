// Stand-in for redmine-net-api's RedmineManager: a plain REST client that posts XML to a Redmine
// host (uploads, then the object), sending the API key in the X-Redmine-API-Key header.
using System;
using System.Net;
using Redmine.Net.Api.Internals;

namespace Redmine.Net.Api
{
    public class RedmineManager
    {
        private readonly string host;
        private readonly string apiKey;

        public RedmineManager(string host, string apiKey)
        {
            this.host = host.TrimEnd('/');
            this.apiKey = apiKey;
        }

        /// <summary>
        /// POST {host}/uploads.xml with the raw bytes; the server answers with the upload token.
        /// </summary>
        public Types.Upload UploadFile(byte[] data)
        {
            string answer = Post("uploads", "application/octet-stream", data);
            return RedmineSerialization.FromXml<Types.Upload>(answer);
        }

        /// <summary>
        /// POST {host}/{objects}.xml with the object as XML; returns the object the server made.
        /// </summary>
        public T CreateObject<T>(T obj) where T : class, IRedmineXml, new()
        {
            string answer = Post(obj.CollectionName, "application/xml", RedmineSerialization.ToXml(obj));
            return string.IsNullOrEmpty(answer) ? null : RedmineSerialization.FromXml<T>(answer);
        }

        private string Post(string collection, string contentType, byte[] body)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = contentType;
                client.Headers["X-Redmine-API-Key"] = apiKey;
                byte[] answer = client.UploadData(new Uri(host + "/" + collection + ".xml"), "POST", body);
                return System.Text.Encoding.UTF8.GetString(answer);
            }
        }
    }
}
