/// <summary>
/// Mirrors a 36-byte native C++ struct with sequential layout; Destroy hands a pointer to the
/// native cleanup routine.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 36)]
[System.Runtime.CompilerServices.NativeCppClass]
public struct ProductLicense
{
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Destroy(ProductLicense* license)
    {
        NativeDestructors.DestroyProductLicense(license);
    }
}
