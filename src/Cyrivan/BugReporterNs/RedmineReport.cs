/*
 * Files an issue on the Redmine server named by Config.RedmineHost through the redmine-net-api
 * client. Send optionally reads a log file and uploads it as a plain-text attachment. It then
 * creates a public issue in a fixed project, assigned to and watched by the same fixed user. The
 * attachment is added only when the file could be read and uploaded; otherwise the issue is
 * created without it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Redmine.Net.Api;
using Redmine.Net.Api.Internals;
using Redmine.Net.Api.Types;
using UnityEngine;
using Issue = Redmine.Net.Api.Types.Issue;
using Project = Redmine.Net.Api.Types.Project;

namespace Cyrivan.BugReporterNs
{
    //https://github.com/zapadi/redmine-net-api
    // https://github.com/zapadi/redmine-net-api/wiki/Create
    public class RedmineReport
    {
        private static string Host { get { return Config.RedmineHost; } }
        private const string ApiKey = "YOUR_REDMINE_API_KEY";
        private const int ProjectId = 1;
        private const int AssignedToId = 6;
        /// <summary>
        /// 10 MiB minus one byte, which is 10485759. Longer files are cut to their first this many
        /// bytes.
        /// </summary>
        private const int AttachmentSize = 1024 * 1024 * 10 - 1;
        // https://en.wikipedia.org/wiki/Media_type
        private const string AttachmentContentType = "text/plain";

        private Redmine.Net.Api.RedmineManager redmineManager;

        public RedmineReport()
        {
            redmineManager = new RedmineManager(Host, ApiKey);
        }

        // 限制上传文件大小为 10M 附件过大可能会上传失败。如果文件不存在返回null.
        private byte[] ReadFile(string path)
        {
            try
            {
                // FileShare.ReadWrite lets the file be read while another writer still has it
                // open.
                using (FileStream fs =
                    new FileStream(path, FileMode.Open,
                        FileAccess.Read, FileShare.ReadWrite))
                {
                    int len = fs.Length > AttachmentSize ? AttachmentSize : (int)fs.Length;
                    byte[] bytes = new byte[len];
                    fs.Read(bytes, 0, len);
                    return bytes;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
            return null;
        }

        
        public bool Send(string subject, string desc, string logFilePath = null)
        {
            IList<Redmine.Net.Api.Types.Upload> uploads = null; 
            // Read or upload failures are logged and swallowed so the issue is still created. In
            // that case uploads stays null and the issue has no attachment.
            if (!string.IsNullOrEmpty(logFilePath))
            {
                try{
                Byte[] buffer = ReadFile(logFilePath);
                if (buffer != null && buffer.Length > 0)
                {
                    var upload = redmineManager.UploadFile(buffer);
                    upload.FileName = Path.GetFileName(logFilePath);
                    // The full path is stored as the attachment description and the bare file name
                    // as its name.
                    upload.Description = logFilePath;
                    upload.ContentType = AttachmentContentType;
                    uploads = new List<Redmine.Net.Api.Types.Upload>();
                    uploads.Add (upload);
                }
                } catch (Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
            var issue = new Issue
            {
                Project = new Project { Id = ProjectId },
                Subject = subject,
                Description = desc,
                AssignedTo = new IdentifiableName { Id = AssignedToId },
                IsPrivate = false,
                Watchers = new List<Watcher>() { new Watcher(){Id=AssignedToId} },
                Uploads = uploads,
            };
            
            // Exceptions from issue creation are not caught here; CrashReporter.SendOnce catches
            // them. A non-null returned issue counts as success.
            var r = redmineManager.CreateObject(issue);
            return r != null;
        }
    }
}
