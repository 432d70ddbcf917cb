using System.Security.Cryptography;
using System.Text;

namespace Forward.Toolkit.Extensions
{
    /// <summary>提供 MD5 算法的扩展操作。</summary>
    public static class MD5Extensions
    {
        /// <summary>计算指定的字符串的散列值，返回其哈希字节数组。</summary>
        /// <param name="md5">MD5 算法的主体。</param>
        /// <param name="text">要计算哈希值的字符串。</param>
        /// <param name="encoding">编码 text 参数的编码方式；若要使用操作系统的当前 ANSI 代码页的编码，则此参数值可以为 null.</param>
        /// <returns>计算完毕的 MD5 散列。</returns>
        public static byte[] ComputeHash(this MD5 md5, string text, Encoding encoding = null)
        {
            // With no encoding given, the system ANSI code page is used, so the same text can hash
            // differently on machines with different code pages.
            var bytes = (encoding ?? Encoding.Default).GetBytes(text);
            return md5.ComputeHash(bytes);
        }
    }
}
