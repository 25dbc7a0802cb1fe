/*
 * Streams raw per-LED colour bytes to one addressable strip over HID. Initial sets the device
 * handle, PID and LED count, and update_buffer copies a caller's frame into a shared buffer under
 * a lock. OutputLED(true) starts a background thread that takes a locked snapshot of that buffer
 * every cycle and sends it as 64-byte reports of up to 57 data bytes each. OutputLED(false) aborts
 * that thread.
 */
using RgbCommon;
using System;
using System.Threading;

namespace RgbMotherboard
{
    /// <summary>
    /// Directly controls a DLED strip by streaming frame data to the device.
    /// </summary>
    class DC_DLED
    {
        internal const uint ERROR_SUCCESS = 0;
        internal const uint ERROR_INVALID_OPERATION = 4317;

        /// <summary>
        /// DLED strip is bound.
        /// </summary>
        public IT8297_5702.LED_Strip DLed { get; private set; }
        /// <summary>
        /// Call to define which DLED is on thread or not.
        /// </summary>
        public bool bStarted { get; private set; }
        /// <summary>
        /// Report ID written to byte 0 of every packet; m_vid and m_pid go with every write call.
        /// </summary>
        private byte m_reportId = 0xCC;
        private byte hDevice;
        private ushort m_pid;
        private ushort m_vid = 0x048D;
        /// <summary>
        /// Sized for 1024 LEDs of three bytes. nData must stay at or below 3072, or the copies into
        /// and out of this buffer throw.
        /// </summary>
        private byte[] display_buffer = new byte[1024 * 3];
        private byte[] usb_data_buffer = new byte[64]; 
        private object buff_token = new object();
        /// <summary>
        /// Only fills the parameter that access_display_buffer does not use in the direction being
        /// called.
        /// </summary>
        private byte[] tmpBuf = new byte[8];
        private int times;
        /// <summary>
        /// times is the number of full 57-byte packets; iLed is the byte count left for the final
        /// packet.
        /// </summary>
        private int iLed;
        private int nData;
        private Thread OutLedThd;

        public DC_DLED(IT8297_5702.LED_Strip strip)
        {
            DLed = strip;
            bStarted = false;
        }

        public void Initial(byte hDev, ushort Pid, int nLED)
        {
            hDevice = hDev;
            m_pid = Pid;
            ResizeCtrlLen(nLED);
        }

        public void ResizeCtrlLen(int nLeds)
        {
            // Example: 30 LEDs give nData 90, times 1 and iLed 33, so a frame is sent as a 57-byte
            // packet at offset 0 and then a 33-byte packet at offset 57.
            nData = nLeds * 3;
            times = nData / 57;
            iLed = nData % 57; ;
        }

        public void update_buffer(byte[] buf)
        {
            access_display_buffer(1, buf, ref tmpBuf);
        }

        public void OutputLED(bool bStart)
        {
            int interval = 60; //60ms

            // Acts only when the requested state differs from the current one, so repeated calls
            // with the same value do nothing.
            if (bStarted != bStart)
            {
                if(bStarted == false)
                {
                    // The 60 ms interval is passed as the thread's start object and unboxed to int
                    // in show_frame_thread.
                    OutLedThd = new Thread(show_frame_thread);
                    OutLedThd.IsBackground = true; //true: will be terminated when the main process terminate
                    OutLedThd.Start(interval);
                    bStarted = true;
                }
                else
                {
                    OutLedThd.Abort();
                    OutLedThd = null;
                    bStarted = false;
                }

                bStarted = bStart;
            }
        }

        /// <summary>
        /// 0: read buffer
        /// 1: write buffer
        /// </summary>
        /// <param name="rw"></param>
        /// <param name="InData"></param>
        /// <param name="OutData"></param>
        private void access_display_buffer(int rw, byte[] InData, ref byte[] OutData)
        {
            // rw 0 copies the shared buffer out; any other value copies in. Both use the same
            // lock, so the sender never snapshots a half-written frame.
            if (rw == 0)
            {
                lock (buff_token)
                {
                    Array.Copy(display_buffer, OutData, nData);
                }
            }
            else
            {
                lock (buff_token)
                {
                    Array.Copy(InData, display_buffer, nData);
                }
            }
        }

        private void OutputLED(byte[] lBuf)
        {
            // Packet layout: [0] report ID, [1] strip number, [2..3] byte offset of the payload
            // (low byte first), [4] payload length, [5..] payload. 5 + 57 = 62 fits in 64 bytes.
            byte[] usbData = new byte[64];
            int index = 0;
            int blockId = 0;
            
            for (; blockId < times; blockId++)
            {
                Array.Clear(usbData, 0, usbData.Length);
                usbData[0] = m_reportId;
                usbData[1] = (byte)DLed;
                usbData[2] = (byte)(index & 0xFF);
                usbData[3] = (byte)(index >> 8 & 0xFF);
                usbData[4] = 57;
                Array.Copy(lBuf, index, usbData, 5, 57);
                InvkGHidApi.WriteDataToDevice(m_vid, m_pid, hDevice, usbData, (byte)usbData.Length);
                // index counts bytes, not LEDs, and it is the offset written into the next packet.
                index += 57;
            }
            
            // The remainder packet is always sent. When nData is an exact multiple of 57, it goes
            // out with length 0.
            Array.Clear(usbData, 0, usbData.Length);
            usbData[0] = m_reportId;
            usbData[1] = (byte)DLed;
            usbData[2] = (byte)(index & 0xFF);
            usbData[3] = (byte)(index >> 8 & 0xFF);
            usbData[4] = (byte)iLed;
            Array.Copy(lBuf, index, usbData, 5, iLed);
            InvkGHidApi.WriteDataToDevice(m_vid, m_pid, hDevice, usbData, (byte)usbData.Length);
        }

        private void show_frame_thread(object _obj)
        {
            int spd = (int)_obj;
            // Allocated once from nData when the thread starts, so ResizeCtrlLen and Initial
            // belong before OutputLED(true).
            byte[] show_data_buffer = new byte[nData];

            while (true)
            {
                access_display_buffer(0, tmpBuf, ref show_data_buffer);
                OutputLED(show_data_buffer);
                // The condition is never true, so SpinUntil returns only after spd milliseconds.
                // One cycle therefore lasts about 60 ms plus the time the writes take.
                SpinWait.SpinUntil(() => { return false; }, spd);
            }
        }
    }
}
