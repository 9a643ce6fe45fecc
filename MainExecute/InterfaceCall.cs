/*
 * Declares a static flag and P/Invoke entry points into two native libraries, where callers pass
 * byte-array buffers and a path as byte arrays.
 */
namespace MainExecute
{
    using System;
    using System.Runtime.InteropServices;

    public class InterfaceCall
    {
        /// <summary>
        /// Shared process-wide and false until some caller sets it.
        /// </summary>
        public static bool IsIntegrationJSP;

        #region 读取加密锁
        [DllImport("ReadAreaCode.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetRealTaxCode(Byte[] taxcode, Byte[] path);//获取税控码

        [DllImport("ReadAreaCode.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetKpNo(Byte[] machineno, Byte[] path);//获取开票终端号

        [DllImport("ReadAreaCode.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetAreaCode(Byte[] areacode, Byte[] path);
        #endregion

        /// <summary>
        /// With no calling convention given, the platform default applies, unlike the Cdecl
        /// imports, and both strings marshal as ANSI by default.
        /// </summary>
        [DllImport("ss1178.dll")]
        public static extern void FileCryptEx(int i, string path, string code);

        [DllImport("ReadAreaCode.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetOldTaxCode(Byte[] oldtaxcode, Byte[] path);
    }
}
