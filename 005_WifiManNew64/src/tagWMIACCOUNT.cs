/*
 * Declares an opaque 28-byte native struct whose destruct hook passes the pointer to
 * Module1.DestroyAccount.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WifiManNew64
{
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    [NativeCppClass]
    internal struct tagWMIACCOUNT
    {
        [SpecialName]
        public static unsafe void Destruct(tagWMIACCOUNT* account)
        {
            // Forwards the same pointer without touching any managed state.
            Module1.DestroyAccount(account);
        }
    }
}
