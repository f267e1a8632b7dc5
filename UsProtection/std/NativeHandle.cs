/*
 * Native eight-byte handle read and written as two 32-bit words, with move construction and
 * destruction done through raw pointers.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size=8)]
    internal struct NativeHandle
    {
        // Methods
        [SpecialName]
        public unsafe static void MoveConstruct(NativeHandle* target, NativeHandle* source)
        {
            // The move copies both words from source into target and then zeroes source, so only
            // the target still names the native object. A null target leaves source untouched.
            if (target != null)
            {
                *(int*)target = 0;
                *((int*)target + 1) = 0;
                *(int*)target = *(int*)source;
                *((int*)target + 1) = *((int*)source + 1);
                *(int*)source = 0;
                *((int*)source + 1) = 0;
            }
        }

        [SpecialName]
        public unsafe static void Destroy(NativeHandle* handle)
        {
            // The second word holds the native object's address and is freed only when it is
            // nonzero. For example, a source already zeroed by MoveConstruct frees nothing.
            uint pointer = (uint)(*((int*)handle + 1));
            if (pointer != 0u)
            {
                NativeModule.FreeNativeObject(pointer);
            }
        }
    }
}
