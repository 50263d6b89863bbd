// Stand-in for UnityEngine (the Unity engine, not rebuilt): WWWForm, form fields encoded as Unity does
// (url-encoded text fields, or multipart/form-data once binary data is added).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
        /// <summary>
        /// This stub has no headers property, so the random multipart boundary never reaches a
        /// caller. Unity's WWWForm reports it in the Content-Type of its headers.
        /// </summary>
        readonly string boundary = Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public void AddBinaryData(string fieldName, byte[] contents) { files.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0])); }

        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                {
                    var parts = new List<string>();
                    foreach (var f in fields) parts.Add(WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
                    return Encoding.UTF8.GetBytes(string.Join("&", parts));
                }
                var body = new MemoryStream();
                foreach (var f in fields)
                {
                    Write(body, "--" + boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n" +
                        "Content-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                }
                foreach (var f in files)
                {
                    Write(body, "--" + boundary + "\r\nContent-Type: application/octet-stream\r\n" +
                        "Content-disposition: form-data; name=\"" + f.Key + "\"; filename=\"" + f.Key + ".dat\"\r\n\r\n");
                    body.Write(f.Value, 0, f.Value.Length);
                    Write(body, "\r\n");
                }
                Write(body, "--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }

        static void Write(MemoryStream stream, string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            stream.Write(b, 0, b.Length);
        }
    }
}
