using System;
using System.Runtime.InteropServices;

namespace QuataNix
{
    /// <summary>
    /// Same native entry point as TypeACard.BarCodeRead; the data buffer must be preallocated large
    /// enough for the longest expected barcode.
    /// </summary>
    public  class BarCode
    {
        /// <summary>
        /// 条码读取
        /// </summary>
        /// <param name="data">读取数据 输出 <![CDATA[byte[]]]></param>
        /// <param name="dwLen">读取数据长度 输出</param>
        /// <param name="dwTimeout">超时 ms</param>
        /// <returns>读取成功返回true,失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool BarCodeRead(byte[] data, ref IntPtr dwLen, int dwTimeout);
    }
}
