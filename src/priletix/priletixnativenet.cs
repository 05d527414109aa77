/*
 * Exposes native library version, build and platform values as static read-only fields, each
 * fetched from a native getter.
 */
namespace priletix {
internal class priletixnativenet {
  public priletixnativenet() {
  }
  /// <summary>
  /// These run once during type initialization, so a failing native call surfaces on first use of
  /// this class.
  /// </summary>
  public static readonly int LS_MAJOR_VERSION = priletixnativenetPINVOKE.LS_MAJOR_VERSION_get();
  public static readonly int LS_MINOR_VERSION = priletixnativenetPINVOKE.LS_MINOR_VERSION_get();
  public static readonly int LS_BUILD_DATE = priletixnativenetPINVOKE.LS_BUILD_DATE_get();
  public static readonly string LS_PLATFORM = priletixnativenetPINVOKE.LS_PLATFORM_get();
}
}
