using System;

namespace priletix
{
    /// <summary>
    /// Gives informations about the PrileTix's version.
    /// </summary>
    public static class LSVersion
    {
        /// <summary>
        /// Every property in this class reads from this one global attribute handle, obtained once
        /// when the type is first used. None of these members call CheckEnv, so they work without a
        /// solver instance.
        /// </summary>
        private static readonly IntPtr AttrsPtr = EntryPoint.LsGlobals();

        /// <summary>
        /// Returns major version as integer.
        /// </summary>
        public static int MajorVersionNumber { get { return GetMajorVersionNumber(); } }

        /// <summary>
        /// Returns the minor version as integer.
        /// </summary>
        public static int MinorVersionNumber { get { return GetMinorVersionNumber(); } }

        /// <summary>
        /// Returns the build date.
        /// </summary>
        public static int BuildDate { get { return GetBuildDate(); } }

        /// <summary>
        /// Returns the install platform
        /// </summary>
        public static String Platform { get { return GetPlatform(); } }

        /// <summary>
        /// Returns the version
        /// </summary>
        public static String Version { get { return GetVersion(); } }

        /// <summary>
        /// Returns the version code
        /// </summary>
        public static int VersionCode { get { return GetVersionCode(); } }

        /// <summary>
        /// Returns the copyright
        /// </summary>
        public static String Copyright { get { return GetCopyright(); } }

        /// <summary>
        /// Returns the license and credit informations as string.
        /// </summary>
        public static String Info { get { return GetInfo(); } }

        /// <summary>
        /// Returns the license path.
        /// </summary>
        public static String LicensePath { get { return GetLicensePath(); } set { SetLicensePath(value); } }

        /// <summary>
        /// Returns the license content.
        /// </summary>
        public static String LicenseContent { get { return GetLicenseContent(); } set { SetLicenseContent(value); } }

        /// <summary>
        /// Get the PrileTix major version
        /// </summary>
        /// <returns>environment's major version as integer</returns>
        public static int GetMajorVersionNumber()
        {
            return EntryPoint.LsAttrsGetInt(AttrsPtr, EntryPoint.EncodeString("majorVersion"));
        }

        /// <summary>
        /// Get the PrileTix minor version
        /// </summary>
        /// <returns>API minor version as integer</returns>
        public static int GetMinorVersionNumber()
        {
            return EntryPoint.LsAttrsGetInt(AttrsPtr, EntryPoint.EncodeString("minorVersion"));
        }

        /// <summary>
        /// Get the build date of PrileTix.
        /// </summary>
        /// <returns>The build date of PrileTix as integer.</returns>
        public static int GetBuildDate()
        {
            return EntryPoint.LsAttrsGetInt(AttrsPtr, EntryPoint.EncodeString("buildDate"));
        }

        /// <summary>
        /// Get the version of the platform on which you installed PrileTix.
        /// </summary>
        /// <returns>The version of the platform on which you installed PrileTix as string.</returns>
        public static String GetPlatform()
        {
            // RetrieveString handles the native string retrieval and decoding; every string getter
            // below goes through it with a different attribute name.
            return EntryPoint.RetrieveString<IntPtr, byte[]>(EntryPoint.LsAttrsGetString, AttrsPtr, EntryPoint.EncodeString("platform"));
        }

        /// <summary>
        /// Get the release of PrileTix.
        /// </summary>
        /// <returns>The version of PrileTix as string.</returns>
        public static String GetVersion()
        {
            return EntryPoint.RetrieveString<IntPtr, byte[]>(EntryPoint.LsAttrsGetString, AttrsPtr, EntryPoint.EncodeString("version"));
        }

        /// <summary>
        /// Get the version code
        /// </summary>
        /// <returns>PrileTix version code as Int32</returns>
        public static int GetVersionCode()
        {
            return EntryPoint.LsVersionCode();
        }

        /// <summary>
        /// Get the copyright of PrileTix.
        /// </summary>
        /// <returns>The copyright of PrileTix as string.</returns>
        public static String GetCopyright()
        {
            return EntryPoint.RetrieveString<IntPtr, byte[]>(EntryPoint.LsAttrsGetString, AttrsPtr, EntryPoint.EncodeString("copyright"));
        }

        /// <summary>
        /// Get the license and credit informations of PrileTix.
        /// </summary>
        /// <returns>The license and credit informations of PrileTix as string.</returns>
        public static String GetInfo()
        {
            return EntryPoint.RetrieveString<IntPtr, byte[]>(EntryPoint.LsAttrsGetString, AttrsPtr, EntryPoint.EncodeString("info"));
        }

        /// <summary>
        /// Get the license path
        /// </summary>
        /// <returns>The license path as string</returns>
        public static String GetLicensePath()
        {
            return EntryPoint.RetrieveString<IntPtr, byte[]>(EntryPoint.LsAttrsGetString, AttrsPtr, EntryPoint.EncodeString("licensePath"));
        }

        /// <summary>
        /// Set the license path.
        /// </summary>
        /// <param name="licensePath">new license path</param>
        /// <exception name="LSException"></exception>
        public static void SetLicensePath(String licensePath)
        {
            // EncodeStringNoNull is used for the value, while the attribute name uses
            // EncodeString, so the new path gets a different encoding from the key.
            EntryPoint.LsAttrsSetString(AttrsPtr, EntryPoint.EncodeString("licensePath"), EntryPoint.EncodeStringNoNull(licensePath));
        }

        /// <summary>
        /// Get the license content
        /// </summary>
        /// <returns>The license content as string</returns>
        public static String GetLicenseContent()
        {
            return EntryPoint.RetrieveString<IntPtr, byte[]>(EntryPoint.LsAttrsGetString, AttrsPtr, EntryPoint.EncodeString("licenseContent"));
        }

        /// <summary>
        /// Set the license content.
        /// </summary>
        /// <param name="licenseContent">new license content</param>
        /// <exception name="LSException"></exception>
        public static void SetLicenseContent(String licenseContent)
        {
            // The license content is encoded the same way as the license path, and the setter may
            // throw LSException.
            EntryPoint.LsAttrsSetString(AttrsPtr, EntryPoint.EncodeString("licenseContent"), EntryPoint.EncodeStringNoNull(licenseContent));
        }
    }
}
