using System;
using System.Runtime.InteropServices;

/// <summary>
/// The global functions of the native module that the managed classes call.
/// </summary>
internal static class NativeModule
{
    /// <summary>
    /// The answer of CheckLicenceDuration for a product whose licence is not in force.
    /// </summary>
    public const int LICENCE_NOT_IN_FORCE = 1;

    /// <summary>
    /// Reads the software licences again, as after a subscription, and returns 0 when the licence
    /// of productId is in force, otherwise LICENCE_NOT_IN_FORCE.
    /// </summary>
    public static int CheckLicenceDuration(int productId)
    {
        UsSoftwareSentinel sentinel = new UsSoftwareSentinel();
        sentinel.read();
        if (!sentinel.licenseExists(productId) || sentinel.licenseExpired(productId))
        {
            return LICENCE_NOT_IN_FORCE;
        }
        return 0;
    }

    /// <summary>
    /// Frees a native object by its 32-bit address, as the native handles keep it.
    /// </summary>
    public static void FreeNativeObject(uint pointer)
    {
        Marshal.FreeHGlobal(new IntPtr(pointer));
    }
}

/// <summary>
/// The destructors of the native types.
/// </summary>
internal static class NativeDestructors
{
    /// <summary>
    /// Destructor of the native ProductLicense: it owns no other memory, its data is wiped.
    /// </summary>
    public unsafe static void DestroyProductLicense(ProductLicense* license)
    {
        *license = new ProductLicense();
    }
}
