/*
 * Custom P/Invoke marshaler for strings. Going out, a string becomes a newly allocated
 * null-terminated UTF-8 buffer. Coming in, a null-terminated UTF-8 buffer is split on newline
 * bytes into a List<string>. CleanUpNativeData frees with FreeHGlobal, matching the AllocHGlobal
 * used on the way out, and the runtime obtains one shared instance through GetInstance.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

public class ThreatprotectionappStringArrayMarshaler : System.Runtime.InteropServices.ICustomMarshaler
{
    public System.IntPtr MarshalManagedToNative(object managedObj)
    {
        if (managedObj == null)
        {
            return System.IntPtr.Zero;
        }
        if (!(managedObj is string))
        {
            throw new System.Runtime.InteropServices.MarshalDirectiveException(
                    "StringArrayMarshaler must be used on a string.");
        }

        string instanceOfString = (string)managedObj;

        // not null terminated
        byte[] strbuf = System.Text.Encoding.UTF8.GetBytes(instanceOfString);
        // One extra byte holds the terminator, so "abc" needs 4 bytes.
        System.IntPtr buffer = Marshal.AllocHGlobal(strbuf.Length + 1);
        Marshal.Copy(strbuf, 0, buffer, strbuf.Length);

        // write the terminating null
        Marshal.WriteByte(buffer + strbuf.Length, 0);
        return buffer;
    }

    public unsafe object MarshalNativeToManaged(System.IntPtr pNativeData)
    {
        byte* buf = (byte*)pNativeData;
        byte* str = (byte*)pNativeData;
        List<string> retVal = new List<string>();

        bool hasData = false;
        // Each byte 10 ends the piece that starts at str. The newline itself is left out because
        // str then moves past it.
        while (*buf != (byte)0)
        {
            hasData = true;
            if (*buf == (byte)10)
            {
                int len = (int)(buf - str);
                byte[] buffer = new byte[len];
                Marshal.Copy((System.IntPtr)str, buffer, 0, len);

                // this does a copy of the data
                string theString = System.Text.Encoding.UTF8.GetString(buffer);
                retVal.Add(theString);

                str = buf + 1;
            }
            ++buf;
        }

        // If there was no delimiter, we still need to return a string of the
        // whole data.
        if (hasData)
        {
            // Adds the text after the last newline. The bytes "a", newline, "bc" yield "a" and
            // "bc"; "a" followed by a newline yields "a" and ""; an empty buffer yields an empty
            // list.
            int len = (int)(buf - str);
            byte[] buffer = new byte[len];
            Marshal.Copy((System.IntPtr)str, buffer, 0, len);

            // this does a copy of the data
            string theString = System.Text.Encoding.UTF8.GetString(buffer);
            retVal.Add(theString);
        }

        return retVal;
    }

    public void CleanUpNativeData(System.IntPtr pNativeData)
    {
        Marshal.FreeHGlobal(pNativeData);
    }

    public void CleanUpManagedData(object managedObj)
    {
    }

    public int GetNativeDataSize()
    {
        // -1 means "unknown"
        return -1;
    }

    private static ThreatprotectionappStringArrayMarshaler static_instance;
    /// <summary>
    /// The cookie is ignored, and after the first call the same instance is returned.
    /// </summary>
    public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string cookie)
    {
        if (static_instance == null)
        {
            return static_instance = new ThreatprotectionappStringArrayMarshaler();
        }
        return static_instance;
    }
}
