/*
 * Reads an embedded DLL out of an assembly's manifest resources into a byte array. The resource
 * name is the prefix and the file name joined by a dot, and the stream is copied in 16 KB chunks.
 * A missing resource yields an empty array rather than an exception.
 */
using BrareVan.LorbeRel.WinTun.Common;
using System;
using System.IO;
using System.Reflection;

namespace BrareVan.LorbeRel.WinTun
{
    internal class ResourceExtractor : IResourceExtractor
    {
        public byte[] GetDllBytes(Assembly executingAssembly, string dllName, string resourceNameInAssembly)
        {
            var fileName = resourceNameInAssembly + "." + dllName;
            using (var stream = executingAssembly.GetManifestResourceStream(fileName))
            {
                if (stream == null)
                {
                    return Array.Empty<byte>();
                }

                return ReadFully(stream);
            }
        }

        private static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream(500000))
            {
                int read;
                // Read returns 0 only at end of stream, so partial reads are appended until then.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
    }
}
