// Stand-in for the Unity engine's UnityEngine.WWW and WWWForm: file:// reads and HTTP GET or POST (form fields and files) for real.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>
        /// Requests fail with an error after 30 seconds here; Unity's WWW sets no such time limit
        /// of its own.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task<byte[]> request;
        private string errorText;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            request = Fetch(url, form);
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        /// <summary>Null while the request runs or when it succeeded.</summary>
        public string error
        {
            get { return isDone ? errorText : null; }
        }

        public byte[] bytes
        {
            get { return isDone && request.Result != null ? request.Result : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        private async Task<byte[]> Fetch(string address, WWWForm form)
        {
            try
            {
                if (address.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    return await File.ReadAllBytesAsync(new Uri(address).LocalPath).ConfigureAwait(false);
                }
                using (HttpResponseMessage response = form == null
                    ? await client.GetAsync(address).ConfigureAwait(false)
                    : await client.PostAsync(address, form.ToContent()).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                    return body;
                }
            }
            catch (Exception e)
            {
                errorText = e.InnerException == null ? e.Message : e.InnerException.Message;
                return null;
            }
        }
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly List<(string field, byte[] data, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            files.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        /// <summary>URL-encoded fields, or multipart form data when a file is added, as Unity sends them.</summary>
        internal HttpContent ToContent()
        {
            if (files.Count == 0)
            {
                return new FormUrlEncodedContent(fields);
            }
            var content = new MultipartFormDataContent();
            foreach (var field in fields)
            {
                content.Add(new StringContent(field.Value), field.Key);
            }
            foreach (var file in files)
            {
                var part = new ByteArrayContent(file.data);
                part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(file.mimeType);
                content.Add(part, file.field, file.fileName);
            }
            return content;
        }
    }
}
