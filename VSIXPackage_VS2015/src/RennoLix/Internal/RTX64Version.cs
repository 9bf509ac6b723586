/*
 * Holds compile-time constants that name the product, its editions and its version as strings and
 * numbers. Edition names appear in several forms: bare, with a "Runtime" prefix, and inside full
 * product names, both with and without the SDK. Because these are const, their values are copied
 * into any code that reads them when that code is compiled.
 */
namespace RennoLix.Internal
    {
    public static class RTX64Version
        {
        public const string _COPYRIGHT = "Copyright © 2010-2026 RennoLix, Inc.";
        public const string _COMPANY_NAME = "RennoLix, Inc.";

        public const string _PRODUCT_NAME = "RTX64 4.5";
        public const string _PRODUCT_NAME_SDK = "RTX64 4.5 SDK";
        public const string _PRODUCT_NAME_EVALUATION = "RTX64 4.5 Evaluation";
        public const string _RTNAL_PRODUCT_NAME_FULL = "RTX64 4.5 Network Abstraction Layer";

        public const string _NAME_SOLO = "Solo";
        public const string _NAME_ENTRY = "Entry";
        public const string _NAME_BASIC = "Basic";
        public const string _NAME_PROFESSIONAL = "Professional";
        public const string _NAME_PREMIUM = "Premium";
        public const string _NAME_ULTIMATE = "Ultimate";

        public const string _PRODUCT_NAME_FULL = "RTX64 4.5";

        /// <summary>
        /// Values rise with the edition, from 1 for Solo to 63 for Ultimate.
        /// </summary>
        public const int _NUM_RTX_PROC_SOLO = 1;
        public const int _NUM_RTX_PROC_ENTRY = 2;
        public const int _NUM_RTX_PROC_BASIC = 3;
        public const int _NUM_RTX_PROC_PROFESSIONAL = 7;
        public const int _NUM_RTX_PROC_PREMIUM = 15;
        public const int _NUM_RTX_PROC_ULTIMATE = 63;

        /// <summary>
        /// Edition type codes run from 1 to 6, in the same edition order as the names above.
        /// </summary>
        public const int _PRODUCT_TYPE_SOLO = 1;
        public const int _PRODUCT_TYPE_ENTRY = 2;
        public const int _PRODUCT_TYPE_BASIC = 3;
        public const int _PRODUCT_TYPE_PROFESSIONAL = 4;
        public const int _PRODUCT_TYPE_PREMIUM = 5;
        public const int _PRODUCT_TYPE_ULTIMATE = 6;

        public const string _RUNTIME_NAME_SOLO = "Runtime Solo";
        public const string _RUNTIME_NAME_ENTRY = "Runtime Entry";
        public const string _RUNTIME_NAME_BASIC = "Runtime Basic";
        public const string _RUNTIME_NAME_PROFESSIONAL = "Runtime Professional";
        public const string _RUNTIME_NAME_PREMIUM = "Runtime Premium";
        public const string _RUNTIME_NAME_ULTIMATE = "Runtime Ultimate";

        /// <summary>
        /// The full names repeat the version text literally instead of building on shorter
        /// constants, so a version change must edit each of them.
        /// </summary>
        public const string _PRODUCT_NAME_SOLO = "RTX64 4.5 Runtime Solo";
        public const string _PRODUCT_NAME_ENTRY = "RTX64 4.5 Runtime Entry";
        public const string _PRODUCT_NAME_BASIC = "RTX64 4.5 Runtime Basic";
        public const string _PRODUCT_NAME_PROFESSIONAL = "RTX64 4.5 Runtime Professional";
        public const string _PRODUCT_NAME_PREMIUM = "RTX64 4.5 Runtime Premium";
        public const string _PRODUCT_NAME_ULTIMATE = "RTX64 4.5 Runtime Ultimate";

        public const string _PRODUCT_NAME_SDK_SOLO = "RTX64 4.5 SDK with Runtime Solo";
        public const string _PRODUCT_NAME_SDK_ENTRY = "RTX64 4.5 SDK with Runtime Entry";
        public const string _PRODUCT_NAME_SDK_BASIC = "RTX64 4.5 SDK with Runtime Basic";
        public const string _PRODUCT_NAME_SDK_PROFESSIONAL = "RTX64 4.5 SDK with Runtime Professional";
        public const string _PRODUCT_NAME_SDK_PREMIUM = "RTX64 4.5 SDK with Runtime Premium";
        public const string _PRODUCT_NAME_SDK_ULTIMATE = "RTX64 4.5 SDK with Runtime Ultimate";

        /// <summary>
        /// The two literals are joined with no space, so the result reads "RennoLix, Inc.TCP/IP
        /// Winsock2 Version 4.5.5.".
        /// </summary>
        public const string RTXTCPIP_WSASTARTUP_DESCRIPTION = "RennoLix, Inc." + "TCP/IP Winsock2 Version 4.5.5.";

        public const string _RTX64_BANNER = "RennoLix RTX64 4.5";
        public const string _RUNTIME_PIECE = "RennoLix RTX64 4.5 Runtime";

        /// <summary>
        /// The numeric parts have to agree with the version strings below: 4.5.5 and build 7468.
        /// </summary>
        public const int RTX64_MAJOR = 4;
        public const int RTX64_MINOR = 5;
        public const int RTX64_FIXNO = 5;
        public const int RTX64_BUILD = 7468;

        /// <summary>
        /// Ends with a dot so that appending the build gives a four-part string: "4.5.5." + "7468"
        /// makes Assembly_STR "4.5.5.7468".
        /// </summary>
        public const string _VERSION_AS_STR = "4.5.5.";

        /// <summary>
        /// The same three-part version, without the trailing dot.
        /// </summary>
        public const string _GENERAL_VERSION_AS_STR = "4.5.5";

        /// <summary>
        /// Joins to "Version 4.5.5.", keeping the trailing dot.
        /// </summary>
        public const string _PRODUCT_VERSION_STR = "Version" + " " + _VERSION_AS_STR;
        public const string RTX64_BUILD_STR = "7468";
        public const string Assembly_STR = _VERSION_AS_STR + RTX64_BUILD_STR;

        public const string _COMPANY_NAME_LICENSE = "RennoLix";
        public const string _PRODUCT_NAME_LICENSE = "RTX64";
        }
    }
