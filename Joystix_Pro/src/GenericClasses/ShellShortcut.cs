using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Joystix_Pro.GenericClasses
{
    /// <summary>
    /// A Windows shortcut (.lnk) file, read through the shell's own IShellLink COM object.
    /// Windows only: elsewhere the shell object does not exist and the constructor throws.
    /// </summary>
    public class ShellShortcut
    {
        private const int STGM_READ = 0;
        private const int MAX_PATH = 260;

        private readonly IShellLinkW _Link;

        public ShellShortcut(string path)
        {
            _Link = (IShellLinkW)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00021401-0000-0000-C000-000000000046"), true));
            ((IPersistFile)_Link).Load(path, STGM_READ);
        }

        /// <summary>
        /// The file or folder the shortcut points at.
        /// </summary>
        public string Path
        {
            get
            {
                var target = new StringBuilder(MAX_PATH);
                _Link.GetPath(target, target.Capacity, IntPtr.Zero, SLGP_FLAGS.SLGP_UNCPRIORITY);
                return target.ToString();
            }
        }

        /// <summary>
        /// Only the first method of the interface is declared; the others follow it in the vtable
        /// and are never called.
        /// </summary>
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("000214F9-0000-0000-C000-000000000046")]
        private interface IShellLinkW
        {
            void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cch, IntPtr pfd, SLGP_FLAGS fFlags);
        }
    }
}
