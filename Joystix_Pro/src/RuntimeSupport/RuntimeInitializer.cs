/*
 * Every method body here is empty. The NoInlining attribute keeps each call to them a real call
 * rather than one folded into its caller.
 */
namespace RuntimeSupport
{
    internal class RuntimeInitializer
    {
        private static bool initialized;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RuntimeInitializer()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static RuntimeInitializer()
        {
        }
    }
}
