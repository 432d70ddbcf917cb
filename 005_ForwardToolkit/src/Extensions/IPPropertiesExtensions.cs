/*
 * Wraps the IPv4 and IPv6 property lookups of a network interface so that a failed lookup gives
 * null instead of an exception. Each method passes null to Return as the fallback and catches any
 * exception the lookup throws.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;

namespace Forward.Toolkit.Extensions
{
    /// <summary>提供对 IP 属性的扩展。</summary>
    [DebuggerStepThrough]
    public static class IPPropertiesExtensions
    {
        /// <summary>返回与本接口关联的 Internet 协议版本 4 (IPv4) 统计信息。</summary>
        /// <param name="properties">要从中提取统计信息的接口属性。</param>
        /// <returns>与本实例关联的 IPv4 统计信息。</returns>
        public static IPv4InterfaceProperties GetIPv4PropertiesSafe(this IPInterfaceProperties properties)
        {
            IPv4InterfaceProperties ret;
            try
            {
                ret = properties.Return(x => x.GetIPv4Properties(), null);
            }
            catch (Exception)
            {
                // Any exception, such as one from an interface without IPv4 support, is swallowed
                // and reported as null, so callers must check the result for null.
                ret = null;
            }

            return ret;
        }

        /// <summary>返回与本接口关联的 Internet 协议版本 6 (IPv6) 统计信息。</summary>
        /// <param name="properties">要从中提取统计信息的接口属性。</param>
        /// <returns>与本实例关联的 IPv6 统计信息。</returns>
        public static IPv6InterfaceProperties GetIPv6PropertiesSafe(this IPInterfaceProperties properties)
        {
            IPv6InterfaceProperties ret;
            try
            {
                ret = properties.Return(x => x.GetIPv6Properties(), null);
            }
            catch (Exception)
            {
                // The IPv6 lookup follows the same rule: a failure yields null.
                ret = null;
            }

            return ret;
        }
    }
}
