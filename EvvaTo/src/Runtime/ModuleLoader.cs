/*
 * Defines an internal class whose static method and two constructors have empty bodies, each
 * marked so the JIT compiler does not inline it.
 */
using System.Diagnostics.Eventing;
using System.Runtime.CompilerServices;

namespace EvvaTo.Runtime
{
    internal class ModuleLoader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]

        internal static void EnsureLoaded()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModuleLoader()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ModuleLoader()
        {
        }

        static bool loaded;
    }
}
