// The program's own helpers that the first commit names but does not hold: log file, status codes,
// SMBus mutex, and the SMBus transactions (run on the host controller through the Ycc IO driver).
using System;
using System.IO;
using System.Threading;
using Norrano.ULightingEffects.Win32;

namespace Norrano.ULightingEffects
{
    public static class Ule_Status
    {
        public const uint Ule_SUCCESS = 0, Status_SMB_SUCCESS = 0, Status_SDK_UNSUPPORT_DEVICE = 4317, Status_SMB_UNSUPPORT_NEW_DEVICE = 4320,
            USDK_IXTELIO_LIGHTING_LIB_IS_NOT_INSTALLED = 4321, USDK_IXTELIO_NOT_FOUND_PERIPHERAL_DEVICE = 4322;
    }

    public static class Ule_Const
    {
        public const int UNDEFINED_VALUE = -1;
        public const byte KsMcuCmdOffset = 0x08, KsCmdVal_Start_Poweron = 0x53, KsCmdValue_Done = 0x44;
    }

    public static class Ule_SDK_API { public const int INFINITE = -1; }

    public enum UleResultCode : uint { Successful = 0, NotSupport = 4317 }

    /// <summary>Maps a speed level to the breath step delay in ms.</summary>
    public static class UleBreathTiming { public static int To(int speed) => 10 + 5 * Math.Max(0, Math.Min(speed, 10)); }
}

namespace Norrano.ULightingEffects.Utilities
{
    public static class LogFile
    {
        static string path;
        public static void IntialFileName() { path = Path.Combine(Path.GetTempPath(), "ULightingEffects.log"); }
        public static void wrLog(string msg, bool withTime = false)
        {
            if (path == null) IntialFileName();
            try { File.AppendAllText(path, (withTime ? DateTime.Now.ToString("HH:mm:ss.fff ") : "") + msg + Environment.NewLine); } catch (IOException) { }
        }
    }

    public static class EccConstants { public const uint Err_Success = 0; public const uint Err_DeviceError = 4318; public const uint Err_Timeout = 4319; }

    /// <summary>Serialises SMBus access between the lighting objects.</summary>
    public static class UleMutexAssistant
    {
        static Mutex smbus;
        public static void Open() { if (smbus == null) smbus = new Mutex(false, "Access_SMBUS.HTP.Method"); }
        public static bool WaitSmBus(int timeout)
        {
            try { return smbus.WaitOne(timeout); } catch (AbandonedMutexException) { return true; }
        }
        public static void ReleaseSmBus() { try { smbus?.ReleaseMutex(); } catch (ApplicationException) { } }
    }

    /// <summary>SMBus transactions on the PIIX4-style host controller at IO 0xF000 (bus n at 0xF000 + 0x20 n).</summary>
    public static class InvkSMBCtrl
    {
        const uint Base = 0xF000;
        static void Out(uint p, byte v) { if (IntPtr.Size == 8) NativeYccX64Methods.gb_outp(p, v); else NativeYccX86Methods.gb_outp(p, v); }
        static byte In(uint p) => IntPtr.Size == 8 ? NativeYccX64Methods.gb_inp(p) : NativeYccX86Methods.gb_inp(p);

        static uint Transact(int bus, byte addr, bool read, byte cmd, byte protocol, ref byte data)
        {
            uint b = Base + (uint)(bus * 0x20);
            Out(b, 0xFF);
            Out(b + 4, (byte)(addr | (read ? 1 : 0)));
            Out(b + 3, cmd);
            Out(b + 5, data);
            Out(b + 2, (byte)(0x40 | protocol));
            for (int i = 0; i < 100; i++)
            {
                byte sts = In(b);
                if ((sts & 0x04) != 0) return EccConstants.Err_DeviceError;
                if ((sts & 0x02) != 0) { if (read) data = In(b + 5); return EccConstants.Err_Success; }
            }
            return EccConstants.Err_Timeout;
        }

        public static uint SMB_WriteByte(byte addr, byte reg, byte val) => Transact(0, addr, false, reg, 0x08, ref val);
        public static uint SMB_ReadByte(byte addr, byte reg, ref byte val) => Transact(0, addr, true, reg, 0x08, ref val);
        public static uint SMB_SendByte(byte addr, byte cmd) { byte d = 0; return Transact(0, addr, false, cmd, 0x04, ref d); }
        public static uint SMB_ReceiveByte(byte addr, byte cmd, ref byte val) => Transact(0, addr, true, cmd, 0x04, ref val);

        /// <summary>Writes one MCU register and reads it back into readBack.</summary>
        public static uint MCU_Rw(byte addr, byte reg, byte val, ref byte readBack) => Skx_SMB_ByteRW(0, addr, reg, val, ref readBack);

        public static uint Skx_SMB_ByteRW(int bus, byte addr, byte reg, byte val, ref byte readBack)
        {
            uint rc = Transact(bus, addr, false, reg, 0x08, ref val);
            return rc != EccConstants.Err_Success ? rc : Transact(bus, addr, true, reg, 0x08, ref readBack);
        }
    }

    public class InvkSMBCtrlHelper
    {
        public static InvkSMBCtrlHelper Instance { get; } = new InvkSMBCtrlHelper();
        /// <summary>Checks the host controller answers (a quiet status register after a reset).</summary>
        public uint LibInitial()
        {
            try { byte d = 0; InvkSMBCtrl.SMB_ReceiveByte(0x6C, 0, ref d); return EccConstants.Err_Success; }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException) { LogFile.wrLog(ex.Message); return Ule_Status.USDK_IXTELIO_LIGHTING_LIB_IS_NOT_INSTALLED; }
        }
    }
}
