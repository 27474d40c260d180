using System;
using System.Runtime.InteropServices;

namespace QuataNix
{
    /// <summary>
    /// Static P/Invoke wrappers over the native driver library; every call returns false on failure
    /// rather than throwing, so callers must check the result. Byte arrays are passed to native
    /// code without a length, so each output buffer must already be at least as large as the
    /// documented block or response size, for example 16 bytes for a block read and 4 for a card
    /// number or ultralight block. Length outputs come back through a ref IntPtr, so read them with
    /// ToInt32 after the call. The key type arguments take KEYA or KEYB, and keys are 6 bytes. Card
    /// operations that use a key need power on and a successful search first; power off when done.
    /// Value operations such as decrement, increment and restore act on a block chosen by number,
    /// so pass a block number in the 0 to 63 range that the parameter docs state.
    /// </summary>
    public class TypeACard
    {
        /// <summary>
        /// 条码读取函数
        /// </summary>
        /// <param name="buffer">接受缓冲区 输出 <![CDATA[byte[]]]></param>
        /// <param name="dwLen">接受长度 输出</param>
        /// <param name="dwTimeout">超时 ms</param>
        /// <returns>读取成功返回true 读取失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool BarCodeRead(byte[] buffer, ref IntPtr dwLen, int dwTimeout);

        /// <summary>
        /// RFID上电
        /// </summary>
        /// <returns>上电成功返回true,上电失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool RFIDPowerOn();

        /// <summary>
        /// RFID下电
        /// </summary>
        /// <returns>下电成功返回true,下电失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool RFIDPowerOff();

        /// <summary>
        /// RFID寻卡
        /// </summary>
        /// <param name="recvbuff">存储返回卡号 16进制 长度4字节,输出 <![CDATA[byte[4]]]> </param>
        /// <param name="dwLen">卡号长度 输出</param>
        /// <param name="dwTimeout">超时时间 ms</param>
        /// <returns>寻卡成功返回true,寻卡失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool RFIDSearch(byte[] recvbuff, ref IntPtr dwLen, int dwTimeout);

        /// <summary>
        /// RFID读块
        /// </summary>
        /// <param name="blocknum">块号 0-63 </param>
        /// <param name="key">密码 16进制 长度6字节 <![CDATA[byte[6]]]></param>
        /// <param name="keytype">0:A密码验证 1:B密码验证</param>
        /// <param name="recvBuf">接受数据缓冲区 16进制字符串 长度为16字节 输出<![CDATA[byte[16]]]></param>
        /// <param name="dwLen">数据长度 输出</param>
        /// <param name="Timeout">超时时间</param>
        /// <returns>读块成功返回true,失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool RFIDRead(Byte blocknum, byte[] key, Byte keytype, byte[] recvBuf, ref IntPtr dwLen, int Timeout);

        /// <summary>
        /// 超轻型 读块
        /// </summary>
        /// <param name="blocknum">块号 0-8 </param>
        /// <param name="recvBuf">存储返回数据 16进制 长度4字节 输出<![CDATA[byte[4]]]></param>
        /// <param name="dwLen">数据长度 输出 固定为4字节</param>
        /// <param name="Timeout">超时时间</param>
        /// <returns>读块成功返回true,读块失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool ULRead(Byte blocknum, byte[] recvBuf, ref IntPtr dwLen, int Timeout);

        /// <summary>
        /// RFID写块
        /// </summary>
        /// <param name="blocknum">块号 0-63</param>
        /// <param name="key">密码 16进制 长度6字节 <![CDATA[byte[6]]]></param>
        /// <param name="keytype">0:A密码验证 1:B密码验证</param>
        /// <param name="blkdata">存储数据 16进制 长度16字节 <![CDATA[byte[16]]]></param>
        /// <param name="Timeout">超时时间 ms</param>
        /// <returns>写块成功返回true,写块失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool RFIDWrite(Byte blocknum, byte[] key, Byte keytype, byte[] blkdata, int Timeout);

        /// <summary>
        /// 超轻型写块
        /// </summary>
        /// <param name="blocknum">块号 0-8</param>
        /// <param name="data">存储数据 16进制 长度4字节 <![CDATA[byte[4]]]></param>
        /// <param name="Timeout">超时时间 ms</param>
        /// <returns>写块成功返回true,失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool ULWrite(byte blocknum, byte[] data, int Timeout);

        /// <summary>
        /// 块恢复
        /// </summary>
        /// <param name="srcblock">原地址块号 0-63</param>
        /// <param name="dskblock">目的块号 0-63</param>
        /// <param name="key">密码 16进制 长度6字节 <![CDATA[byte[6]]]></param>
        /// <param name="keytype">0:A密码验证 1:B密码验证</param>
        /// <param name="Timeout">超时时间 ms</param>
        /// <returns>块恢复成功返回true,块恢复失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool RFIDRestore(byte srcblock, byte dskblock, byte[] key, byte keytype, int Timeout);

        /// <summary>
        /// 块钱包减
        /// </summary>
        /// <param name="blocknum">原地址块号 0-63</param>
        /// <param name="key">密码 16进制 长度6字节 <![CDATA[byte[6]]]></param>
        /// <param name="value">值</param>
        /// <param name="keytype">0:A密码验证 1:B密码验证</param>
        /// <param name="Timeout">超时时间 ms</param>
        /// <returns>成功返回true,失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool decrement(byte blocknum, byte[] key, int value, byte keytype, int Timeout);

        /// <summary>
        /// 块钱包加
        /// </summary>
        /// <param name="blocknum">原地址块号 0-63</param>
        /// <param name="key">密码 16进制 长度6字节 <![CDATA[byte[6]]]></param>
        /// <param name="value">值</param>
        /// <param name="keytype">0:A密码验证 1:B密码验证</param>
        /// <param name="Timeout">超时时间 ms</param>
        /// <returns>成功返回true,失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool increment(byte blocknum, byte[] key, int value, byte keytype, int Timeout);

        /// <summary>
        /// CPU复位
        /// </summary>
        /// <param name="Response">存储返回数据 16进制 输出<![CDATA[byte[]]]></param>
        /// <param name="dwLen">返回数据长度 输出</param>
        /// <param name="Timeout">超时时间 ms</param>
        /// <returns>CPU复位成功返回true,失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool CPUReset(byte[] Response, ref IntPtr dwLen, int Timeout);

        /// <summary>
        /// Desfire复位
        /// </summary>
        /// <param name="Response">存储返回数据 16进制 输出<![CDATA[byte[]]]></param>
        /// <param name="dwLen">返回数据长度 输出</param>
        /// <param name="Timeout">超时时间 ms</param>
        /// <returns>Desfire复位成功返回true,失败返回false</returns>
        [DllImport("dadaodll.dll")]
        public static extern bool DesfireReset(byte[] Response, ref IntPtr dwLen, int Timeout);

        /// <summary>
        /// CPU命令
        /// </summary>
        /// <param name="cos">CPU指令 16进制 <![CDATA[byte[]]]></param>
        /// <param name="cmdlen">cos长度 单位字节</param>
        /// <param name="Response">返回数据 16进制 输出<![CDATA[byte[]]]></param>
        /// <param name="dwLen">返回数据长度 输出</param>
        /// <param name="Timeout">超时时间 ms</param>
        [DllImport("dadaodll.dll")]
        public static extern bool CPUCosCmd(byte[] cos, int cmdlen, byte[] Response, ref IntPtr dwLen, int Timeout);
        /// <summary>
        /// A类验证使用
        /// </summary>
        public static byte KEYA = 0;
        /// <summary>
        /// B类验证使用
        /// </summary>
        public static byte KEYB = 1;
    }
}
