/*
 * Splits a 64-bit LED identifier into bit fields, all in the constructor, and exposes them as
 * read-only properties: board id, controller type, layout type, expansion type and two
 * wave-support flags.
 */
using RgbCommon;

namespace RgbMotherboard
{
    /// <summary>
    /// LedID64, mbid, ledctrlid, ledLayoutId, ExpansionId, modelid
    /// </summary>
    class LedId64Parser
    {
        private int spModel = 0;
        private ulong m_Id64;
        public MBIdentify mb_id { get; private set; }
        public LED_CTRL_BY cTRL_BY { get; private set; }
        public uint LLayoutType { get; private set; }
        public uint ExType { get; private set; }
        public uint modelType { get; private set; }
        public uint uCtrlType { get; private set; }

        public bool bSuppWave1 { get; private set; } = false;
        public bool bSuppWave2 { get; private set; } = false;

        public LedId64Parser(ulong _id64)
        {
            m_Id64 = _id64;
            uCtrlType = 0;
            bSuppWave1 = bSuppWave2 = false;

            GetMbId();
            GeTCtrlType();
            GetLLayType();
            GetExpType();
            GetSpMode();
        }

        private void GetMbId()
        {
            int mbi;
            MBIdentify id;
            // Bits 32 to 41 (10 bits). A value with no named MBIdentify member is still stored.
            mbi = (int)(m_Id64 >> 32) & 0x3FF;
            id = (MBIdentify)mbi;
            mb_id = id;
        }

        private void GeTCtrlType()
        {
            // Bits 16 to 22. Only 1, 4, 5 and 6 map to a named controller; anything else becomes
            // Unknown, while the raw value stays in uCtrlType.
            uCtrlType = (uint)((m_Id64 >> 16) & 0X7F);
            
            switch (uCtrlType)
            {
                case 0x01:
                    cTRL_BY = LED_CTRL_BY.IT86xx;
                    break;
                case 0x04:
                    cTRL_BY = LED_CTRL_BY.IT5701;
                    break;
                case 0x05:
                    cTRL_BY = LED_CTRL_BY.IT86xx_ARGB;
                    break;
                case 0x06:
                    cTRL_BY = LED_CTRL_BY.IT5711;
                    break;
                default:
                    cTRL_BY = LED_CTRL_BY.Unknown;
                    break;
            }
        }
        
        private void GetLLayType()
        {
            int llyType;
            // Bits 11 to 15, giving 0 to 31.
            llyType = (int)(m_Id64 >> 11) & 0x1F;
            LLayoutType = (uint)llyType;
        }

        private void GetExpType()
        {
            int _exType;
            // Bits 7 to 10, giving 0 to 15.
            _exType = (int)(m_Id64 >> 7) & 0xF;
            ExType = (uint)_exType;
        }

        private void GetSpMode()
        {
            // Low four bits. Bit 0 sets bSuppWave1 and bit 1 sets bSuppWave2; a low nibble of 0x3
            // sets both, and 0x2 sets only bSuppWave2.
            spModel = (int)(m_Id64 & 0xF);

            if ((spModel & 0x01) != 0) //wave
            {
                bSuppWave1 = true;
            }

            if ((spModel & 0x02) != 0) //wave
            {
                bSuppWave2 = true;
            }
        }
    }
}
