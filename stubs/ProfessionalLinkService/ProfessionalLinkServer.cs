// Stands in for the "professional template" web service that ProfessionalLinkFacade calls: it serves the folders and
// files under a template folder, listing them for GetAll and handing out their bytes for DownloadFile.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace ProfessionalLinkService
{
    public class ProfessionalLinkServer
    {
        private readonly string folder;
        private HttpListener listener;

        public ProfessionalLinkServer(string templateFolder)
        {
            folder = Path.GetFullPath(templateFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Serves on http://127.0.0.1:port/ (loopback only) from a background thread and returns that address.
        /// </summary>
        public string Start(int port)
        {
            var address = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return address;
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    return;
                }
                Answer(context);
            }
        }

        /// <summary>
        /// GetAll gives the JSON list of every folder and file; DownloadFile gives the bytes of the file at FilePath
        /// (relative to the template folder, as GetAll gives it): 403 for a path that leaves the folder, 404 for a
        /// file that isn't there or any other address.
        /// </summary>
        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            var route = context.Request.Url.AbsolutePath.Trim('/');
            byte[] body = null;
            response.StatusCode = 404;
            if (route.Equals("api/ProfessionalLink/GetAll", StringComparison.OrdinalIgnoreCase))
            {
                body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ListTemplates()));
                response.ContentType = "application/json";
            }
            else if (route.Equals("api/ProfessionalLink/DownloadFile", StringComparison.OrdinalIgnoreCase))
            {
                var path = Path.GetFullPath(Path.Combine(folder, context.Request.QueryString["FilePath"] ?? ""));
                if (!path.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    response.StatusCode = 403;
                }
                else if (File.Exists(path))
                {
                    body = File.ReadAllBytes(path);
                    response.ContentType = "application/octet-stream";
                }
            }
            if (body != null)
            {
                response.StatusCode = 200;
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }

        /// <summary>
        /// One entry for the template folder itself, the one root (ParentFolder Guid.Empty), and one per folder and
        /// file below it. A folder's FileName is its name; a file's is its name without the extension, which goes to
        /// Extension (with its dot).
        /// </summary>
        private object[] ListTemplates()
        {
            var root = new DirectoryInfo(folder);
            return new FileSystemInfo[] { root }.Concat(root.EnumerateFileSystemInfos("*", SearchOption.AllDirectories))
                .Select(info => new
                {
                    Id = IdOf(info.FullName),
                    ParentFolder = info == root ? Guid.Empty : IdOf(Path.GetDirectoryName(info.FullName)),
                    Folder = info is DirectoryInfo,
                    FileName = info is DirectoryInfo ? info.Name : Path.GetFileNameWithoutExtension(info.Name),
                    Extension = info is DirectoryInfo ? null : info.Extension,
                    FilePath = RelativePath(info.FullName),
                    UploadedDate = info.CreationTime,
                    UpdatedDate = info.LastWriteTime
                })
                .ToArray<object>();
        }

        /// <summary>
        /// The path below the template folder, with '/' between its parts; empty for the template folder.
        /// </summary>
        private string RelativePath(string fullPath)
        {
            return fullPath.Substring(Math.Min(folder.Length + 1, fullPath.Length)).Replace(Path.DirectorySeparatorChar, '/');
        }

        /// <summary>
        /// An id made from the entry's relative path, so it stays the same from call to call.
        /// </summary>
        private Guid IdOf(string fullPath)
        {
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(RelativePath(fullPath))));
            }
        }
    }
}
