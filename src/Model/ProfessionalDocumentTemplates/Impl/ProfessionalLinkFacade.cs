/*
 * Talks to the professional link web service over HTTP GET. GetAllProfLinks asks for the template
 * list as JSON, and GetFileStream asks for one file's raw bytes. Both requests go through
 * SendRequest, which builds a new HttpClient on each call. SendRequest turns any failed status or
 * exception into null, so callers cannot tell a network error from a missing file.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.IO;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities;
using Newtonsoft.Json;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl
{
    public class ProfessionalLinkFacade : IProfessionalLinkFacade
    {
        /// <summary>
        /// Sent as the Identification query value in both requests.
        /// </summary>
        private readonly Guid _id = Guid.Parse("00000000-0000-0000-0000-000000000000");
        /// <summary>
        /// Read from application settings when the instance is built; a malformed address makes the
        /// Uri constructor throw at that point.
        /// </summary>
        private readonly Uri _baseAddress = new Uri(Properties.Settings.Default.ProfessionalLinkServiceAddress);
        private const string DefaultMediaType = "application/octet-stream";
        public Task<List<ProfessionalTemplateTreeItem>> GetAllProfLinks()
        {
            string request = "api/ProfessionalLink/GetAll/?Identification={0}";
            string apiUrl = string.Format(request, _id);

            return this.SendRequest<List<ProfessionalTemplateTreeItem>>(apiUrl);
        }

        public Task<Stream> GetFileStream(string filePath) {
            string request = "api/ProfessionalLink/DownloadFile/?Identification={0}&FilePath={1}";
            // filePath is URL encoded, so characters such as '&' or '#' in it stay in the value.
            string apiUrl = string.Format(request, _id, Uri.EscapeDataString(filePath));

            return this.SendRequest<Stream>(apiUrl);
        }

        /// <summary>
        /// The URL joins the base address string and the relative path directly, so the base
        /// address path must end with "/" for the two parts to line up.
        /// </summary>
        private async Task<T> SendRequest<T>(string request)
            where T : class
        {
            using (var httpClient = new HttpClient())
            {
                httpClient.BaseAddress = _baseAddress;

                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(DefaultMediaType));

                try
                {
                    var response = await httpClient.GetAsync($"{_baseAddress}{request}").ConfigureAwait(false);

                    // A non-success status returns null without reading the body.
                    if (!response.IsSuccessStatusCode) return default(T);

                    if (typeof(T) == typeof(Stream))
                    {
                        // GetAsync buffers the whole body by default, so this stream stays
                        // readable after the client is disposed. The caller owns the stream and
                        // must dispose it.
                        var streamResult = await response.Content.ReadAsStreamAsync();

                        return streamResult as T;
                    }

                    var apiMessage = await response.Content.ReadAsStringAsync();

                    // An empty body deserializes to null, which GetTree then treats the same as no
                    // nodes.
                    return JsonConvert.DeserializeObject<T>(apiMessage);
                }
                catch (WebException)
                {
                    return default(T);
                }
                catch (Exception)
                {
                    return default(T);
                }
            }
        }
    }
}
