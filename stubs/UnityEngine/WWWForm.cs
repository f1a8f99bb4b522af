// Stand-in for the Unity engine (UnityEngine.WWWForm): form fields posted as application/x-www-form-urlencoded,
// or as multipart/form-data once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> m_Names = new List<string>();
        private readonly List<byte[]> m_Values = new List<byte[]>();
        private readonly List<string> m_FileNames = new List<string>();
        private readonly List<string> m_Types = new List<string>();
        private readonly string m_Boundary = "----form" + Guid.NewGuid().ToString("N");
        private bool m_Multipart;

        public void AddField(string fieldName, string value)
        {
            // A null value is sent as an empty string here. Unity's WWWForm passes the value to
            // Encoding.GetBytes, which throws ArgumentNullException on null.
            Add(fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\"");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Multipart = true;
            Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        private void Add(string name, byte[] value, string fileName, string type)
        {
            m_Names.Add(name);
            m_Values.Add(value);
            m_FileNames.Add(fileName);
            m_Types.Add(type);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        /// <summary>The encoded body.</summary>
        public byte[] data
        {
            get
            {
                MemoryStream body = new MemoryStream();
                if (!m_Multipart)
                {
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        string pair = (i > 0 ? "&" : "") + Uri.EscapeDataString(m_Names[i]) + "="
                            + Uri.EscapeDataString(Encoding.UTF8.GetString(m_Values[i]));
                        Write(body, pair);
                    }
                    return body.ToArray();
                }
                for (int i = 0; i < m_Names.Count; i++)
                {
                    Write(body, "--" + m_Boundary + "\r\n");
                    if (m_FileNames[i] == null)
                    {
                        Write(body, "Content-Type: " + m_Types[i] + "\r\nContent-disposition: form-data; name=\"" + m_Names[i] + "\"\r\n\r\n");
                    }
                    else
                    {
                        Write(body, "Content-disposition: form-data; name=\"" + m_Names[i] + "\"; filename=\"" + m_FileNames[i]
                            + "\"\r\nContent-Type: " + m_Types[i] + "\r\n\r\n");
                    }
                    body.Write(m_Values[i], 0, m_Values[i].Length);
                    Write(body, "\r\n");
                }
                Write(body, "--" + m_Boundary + "--\r\n");
                return body.ToArray();
            }
        }

        private static void Write(MemoryStream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
