/*
 * Holds the namespace, prefix and element name that together identify a GZip message encoding
 * assertion in WS-Policy metadata.
 */
namespace ZalteRia.WCF.GZip
{
    internal static class GZipMessageEncodingPolicyConstants
    {
        public const string G_ZIP_ENCODING_NAMESPACE = "http://schemas.microsoft.com/ws/06/2004/mspolicy/netgzip1";
        public const string G_ZIP_ENCODING_PREFIX = "gzip";
        public const string G_ZIP_ENCODING_NAME = "GZipEncoding";
    }
}
