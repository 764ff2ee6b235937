// Stand-in for the SlimDX device API (a device: not rebuilt). There is no hardware here; see
// DirectInput/DirectInput.cs and XInput/Controller.cs for the pads a caller attaches.
using System;
using System.Diagnostics;

namespace SlimDX
{
    /// <summary>
    /// Base of the stand-in's device objects: bookkeeping only, nothing native is held.
    /// </summary>
    public abstract class ComObject : IDisposable
    {
        protected ComObject()
        {
            CreationTime = Environment.TickCount;
            CreationSource = new StackTrace();
        }

        public object Tag { get; set; }

        public bool IsDefaultPool { get; set; }

        /// <summary>Tick count when the object was created.</summary>
        public int CreationTime { get; }

        /// <summary>Stack of the code that created the object.</summary>
        public StackTrace CreationSource { get; }

        public bool Disposed { get; private set; }

        public void Dispose()
        {
            Disposed = true;
        }
    }

    /// <summary>
    /// An HRESULT-style result: 0 and 1 are successes, negative codes are failures.
    /// </summary>
    public struct Result
    {
        public Result(int code)
        {
            Code = code;
        }

        public int Code { get; }
    }
}
