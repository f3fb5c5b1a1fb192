/*
 * Copies a managed string into unmanaged global memory as NUL-terminated UTF-8 and exposes its
 * address through Utf8; Dispose or the finalizer frees it.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace BraneZo.EricModule
{
    internal sealed class EricString : IDisposable
    {
        IntPtr utf8Buffer = IntPtr.Zero;
        bool wasDisposed = false;

        /// <summary>
        /// Create a UTF-8 encoded native string from the supplied
        /// UTF-16 string.
        /// </summary>
        public EricString(string utf16String)
        {
            // A null input leaves the pointer at IntPtr.Zero, so Utf8 returns zero and disposal
            // frees nothing.
            if (utf16String != null)
            {
                Encoding utf8 = Encoding.UTF8;
                byte[] utf8Bytes = utf8.GetBytes(utf16String);
                // One extra byte holds the terminating zero written below; for example, "ä"
                // encodes to 2 bytes and allocates 3.
                utf8Buffer = Marshal.AllocHGlobal(utf8Bytes.Length + 1);
                Marshal.Copy(utf8Bytes, 0, utf8Buffer, utf8Bytes.Length);
                Marshal.WriteByte(utf8Buffer, utf8Bytes.Length, 0);
            }

        }

        /// <summary>
        /// Allow the native string to be cleaned up properly.
        /// </summary>
        ~EricString()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The buffer is already freed, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // This flag makes repeated disposal free the buffer only once.
            if (!wasDisposed)
            {
                if (disposing)
                {
                    // Dispose managed here
                }
                // Dispose unmanaged here
                if (utf8Buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(utf8Buffer);
                }
                wasDisposed = true;
            }
        }


        public IntPtr Utf8
        {
            // The address is usable only until this object is disposed.
            get { return utf8Buffer; }
        }


    }
}
