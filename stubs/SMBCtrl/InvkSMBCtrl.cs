// Stand-in for InvkSMBCtrl, the managed wrapper of the board vendor's native SMBus/BIOS library
// (SMBCtrl.dll): SMBus byte/word/block transfers to the IT8295 RGB controller, the beat GPIO,
// and the BIOS values (board id, LED ids, model name, LED power-state setup option).
// The IT8295 is emulated at SMBus address 0xD0 as a register memory: writes store the bytes,
// reads return the stored bytes (zeros where nothing was stored); other addresses do not answer.
// BIOS values come from the key=value file named by SMBCTRL_BIOS_FILE; keys:
//   platform=intel|amd, mb_id, led_id, led_id64, siv_id (decimal or 0x hex), model_name,
//   ez_setup=1 (LED power-state option present), led_pwr_state_setup_data, led_pwr_state_value,
//   reg.XX=hex bytes (initial contents of IT8295 register XX, e.g. reg.30=00 02 02 01).
// An unset key means the BIOS has no such value (ids 0, platform intel, option absent). SaveToBios
// writes led_pwr_state_value back into the file.
// SMBCTRL_LOG=<file> appends one line per write: "addr reg bytes..." in hex, "GPIO nn" for the beat
// GPIO, "BIOS led_pwr_state_value=n" for SaveToBios.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using RgbCommon;

namespace RgbMotherboard
{
    static class InvkSMBCtrl
    {
        const uint ERROR_SUCCESS = 0;
        const uint ERROR_INVALID_OPERATION = 0x10DD;
        const byte IT8295_SLAVE = 0xD0;

        static readonly Dictionary<string, string> bios = new Dictionary<string, string>();
        static readonly Dictionary<byte, byte[]> regs = new Dictionary<byte, byte[]>();
        static readonly object sync = new object();
        static int pendingPwrState = -1;

        /// <summary>Result of the library's initialisation: 0, or ERROR_INVALID_OPERATION when the BIOS file can't be read.</summary>
        public static readonly uint uInitialed = Load();

        public static PLATFORM sPlatform
        {
            get { string p = Str("platform", "").ToLower(); return p == "amd" || p == "2" ? PLATFORM.AMD : PLATFORM.INTEL; }
        }

        static string loadedPath;

        /// <summary>Reads the BIOS file; a board switched by SMBCTRL_BIOS_FILE is read anew, with an empty register memory.</summary>
        static uint Load()
        {
            string path = Environment.GetEnvironmentVariable("SMBCTRL_BIOS_FILE");
            loadedPath = path;
            bios.Clear();
            regs.Clear();
            if (string.IsNullOrEmpty(path))
                return ERROR_SUCCESS;
            try
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq <= 0)
                        continue;
                    string key = line.Substring(0, eq).Trim(), val = line.Substring(eq + 1).Trim();
                    if (key.StartsWith("reg."))
                        regs[byte.Parse(key.Substring(4), NumberStyles.HexNumber)] = Hex(val);
                    else
                        bios[key] = val;
                }
                return ERROR_SUCCESS;
            }
            catch (Exception)
            {
                return ERROR_INVALID_OPERATION;
            }
        }

        static byte[] Hex(string s)
        {
            return s.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(b => byte.Parse(b, NumberStyles.HexNumber)).ToArray();
        }

        static void Reload()
        {
            if (Environment.GetEnvironmentVariable("SMBCTRL_BIOS_FILE") != loadedPath)
                Load();
        }

        static string Str(string key, string def)
        {
            Reload();
            string v;
            return bios.TryGetValue(key, out v) ? v : def;
        }

        static ulong Num(string key, ulong def)
        {
            Reload();
            string v;
            if (!bios.TryGetValue(key, out v))
                return def;
            if (v.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return ulong.Parse(v.Substring(2), NumberStyles.HexNumber);
            return (ulong)long.Parse(v);
        }

        static void Log(string line)
        {
            string path = Environment.GetEnvironmentVariable("SMBCTRL_LOG");
            if (!string.IsNullOrEmpty(path))
                File.AppendAllText(path, line + Environment.NewLine);
        }

        static void Write(byte slvAddr, byte reg, byte[] data)
        {
            Reload();
            regs[reg] = data;
            Log(string.Format("{0:X2} {1:X2} {2}", slvAddr, reg, BitConverter.ToString(data).Replace('-', ' ')).TrimEnd());
        }

        static byte[] Read(byte reg)
        {
            Reload();
            byte[] data;
            return regs.TryGetValue(reg, out data) ? data : new byte[0];
        }

        /// <summary>Byte transfer: RW 0 writes Data to register Cmd, otherwise the register's first byte goes to RdData.</summary>
        public static uint MCU_Rw(byte SlvAddr, byte Cmd, byte Data, ref byte RdData, byte RW, int Flag)
        {
            if (SlvAddr != IT8295_SLAVE)
                return ERROR_INVALID_OPERATION;
            lock (sync)
            {
                if (RW == 0)
                    Write(SlvAddr, Cmd, new[] { Data });
                else
                {
                    byte[] r = Read(Cmd);
                    RdData = r.Length > 0 ? r[0] : (byte)0;
                }
            }
            return ERROR_SUCCESS;
        }

        /// <summary>Word transfer, low byte first: RW 0 writes Data, otherwise the stored word goes to Ack.</summary>
        public static uint SMB_Word_RW(byte SlvAddr, byte Cmd, byte RW, ushort Data, ref ushort Ack)
        {
            if (SlvAddr != IT8295_SLAVE)
                return ERROR_INVALID_OPERATION;
            lock (sync)
            {
                if (RW == 0)
                    Write(SlvAddr, Cmd, new[] { (byte)Data, (byte)(Data >> 8) });
                else
                {
                    byte[] r = Read(Cmd);
                    Ack = (ushort)((r.Length > 0 ? r[0] : 0) | (r.Length > 1 ? r[1] << 8 : 0));
                }
            }
            return ERROR_SUCCESS;
        }

        /// <summary>Block transfer of Size bytes: RW 0 writes Buf, otherwise the stored bytes (zero-padded) go to Buf.</summary>
        public static uint IT8295_Block_RW(byte SlvAddr, byte Cmd, ref byte Size, byte[] Buf, byte RW, int Flag)
        {
            if (SlvAddr != IT8295_SLAVE)
                return ERROR_INVALID_OPERATION;
            lock (sync)
            {
                if (RW == 0)
                    Write(SlvAddr, Cmd, Buf.Take(Size).ToArray());
                else
                {
                    byte[] r = Read(Cmd);
                    for (int i = 0; i < Size && i < Buf.Length; i++)
                        Buf[i] = i < r.Length ? r[i] : (byte)0;
                }
            }
            return ERROR_SUCCESS;
        }

        public static void BeatGpioCtrl(int Level)
        {
            Log(string.Format("GPIO {0:X2}", Level));
        }

        public static void DelayMicroSeconds(int MicroSeconds)
        {
            Thread.Sleep(MicroSeconds / 1000);
        }

        /// <summary>0 when the BIOS has the LED power-state option, -1 otherwise.</summary>
        public static int ChkEzSetupSupport()
        {
            return Str("ez_setup", "0") == "1" ? 0 : -1;
        }

        public static int GetLedPwrSteSetupDataLength()
        {
            string s = Str("led_pwr_state_setup_data", null);
            return s == null ? -1 : s.Length;
        }

        public static void GetLedPwrStateSetupData(StringBuilder Buf, int Size)
        {
            string s = Str("led_pwr_state_setup_data", "");
            Buf.Clear().Append(s.Length < Size ? s : s.Substring(0, Size - 1));
        }

        public static int GetLedPwrStateCurrentValue()
        {
            return (int)(long)Num("led_pwr_state_value", ulong.MaxValue);
        }

        public static uint SetLedPwrStateToBios(int State)
        {
            pendingPwrState = State;
            return ERROR_SUCCESS;
        }

        /// <summary>Commits a pending power state and writes the BIOS file back.</summary>
        public static uint SaveToBios()
        {
            if (pendingPwrState == -1)
                return ERROR_SUCCESS;
            bios["led_pwr_state_value"] = pendingPwrState.ToString();
            pendingPwrState = -1;
            Log("BIOS led_pwr_state_value=" + bios["led_pwr_state_value"]);
            string path = Environment.GetEnvironmentVariable("SMBCTRL_BIOS_FILE");
            if (!string.IsNullOrEmpty(path))
                File.WriteAllLines(path, (File.Exists(path) ? File.ReadAllLines(path) : new string[0])
                    .Where(l => !l.Trim().StartsWith("led_pwr_state_value"))
                    .Concat(new[] { "led_pwr_state_value=" + bios["led_pwr_state_value"] }));
            return ERROR_SUCCESS;
        }

        public static int GetMBId()
        {
            return (int)(long)Num("mb_id", 0);
        }

        public static void GetModelName(byte[] Buf)
        {
            byte[] name = Encoding.Default.GetBytes(Str("model_name", ""));
            Array.Clear(Buf, 0, Buf.Length);
            Array.Copy(name, Buf, Math.Min(name.Length, Buf.Length));
        }

        public static uint GetLEDId()
        {
            return (uint)Num("led_id", 0);
        }

        public static ulong GetLEDId64()
        {
            return Num("led_id64", 0);
        }

        public static uint GetSIVId()
        {
            return (uint)Num("siv_id", 0);
        }
    }
}
