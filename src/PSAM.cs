using System;
using System.Runtime.InteropServices;

namespace QuataNix
{
    /// <summary>
    /// Static wrappers for the secure access module slots in the same native library. The cardsel
    /// argument takes PSAMCARD_1 through PSAMCARD_4, and type takes PSAM_9600 or PSAM_38400. Reset
    /// a slot before sending commands to it, and pass the same cardsel and type to both calls. The
    /// Response buffer must be sized by the caller, because the native side receives no capacity
    /// for it.
    /// </summary>
    public class PSAM
    {
        /// <summary>
        /// PSAM复位
        /// </summary>
        /// <param name="cardsel">PSAM卡对应PSAMCARD_1-PSAMCARD_4</param>
        /// <param name="type">电压类型  PSAM_9600:5V PSAM_38400:3V</param>
        /// <param name="Response">存储返回数据 16进制 输出<![CDATA[byte[]]]></param>
        /// <param name="retLen">返回数据长度 输出</param>
        /// <param name="Timeout">超时时间 ms</param>
        /// <returns>复位成功返回true,失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool PSAMReset(byte cardsel, byte type, byte[] Response, ref IntPtr retLen, int Timeout);

        /// <summary>
        /// PSAM命令
        /// </summary>
        /// <param name="cardsel">PSAM卡对应PSAMCARD_1-PSAMCARD_4</param>
        /// <param name="type">电压类型 PSAM_9600:5V PSAM_38400:3V</param>
        /// <param name="cos">CPU指令 16进制 <![CDATA[byte[]]]></param>
        /// <param name="cmdlen">cos长度 单位字节</param>
        /// <param name="Response">返回数据 16进制 输出<![CDATA[byte[]]]></param>
        /// <param name="dwLen">返回数据长度 输出</param>
        /// <param name="Timeout">超时时间 ms</param>
        /// <returns>执行成功返回true,失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool PSAMCosCmd(byte cardsel, byte type, byte[] cos, int cmdlen, byte[] Response, ref IntPtr dwLen, int Timeout);

        /// <summary>
        /// Slot selectors are zero based, so PSAMCARD_1 is slot index 0 and PSAMCARD_4 is index 3.
        /// These are mutable static fields, so assigning to one changes it for every caller.
        /// </summary>
        public static byte PSAMCARD_1 = 0;
        public static byte PSAMCARD_2 = 1;
        public static byte PSAMCARD_3 = 2;
        public static byte PSAMCARD_4 = 3;
        /// <summary>
        /// Voltage or speed selector for the type argument, with 0 for PSAM_9600 and 1 for
        /// PSAM_38400.
        /// </summary>
        public static byte PSAM_9600 = 0;
        public static byte PSAM_38400 = 1;
    }
}
