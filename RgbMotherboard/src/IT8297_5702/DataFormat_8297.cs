namespace RgbMotherboard.IT8297_5702
{
    /// <summary>
    /// The field order and sizes make up the command layout sent to the MCU, so fields must not be
    /// reordered or resized.
    /// </summary>
    internal struct DataFormat_8297 
    {
        /// <summary>
        /// These are bit masks, one bit per zone, like the 1 &lt;&lt; i values set in
        /// swave_mode1_thread.
        /// </summary>
        public uint Zone_Sel0;        //DLED1~4
        public uint Zone_Sel1;                // --, --, --, DLED5
        public byte Reserve0;                    // 1 byte reserve for command alignment.
        public byte Mode_Sel;
        public byte MaxBrightness;
        public byte MinBrightness;
        public uint dwColor0;
        public uint dwColor1;
        /// <summary>
        /// Times are in 16.5 ms units. Example: a value of 60 is about 990 ms.
        /// </summary>
        public ushort wTime_base0; // 1 base = 16.5ms
        public ushort wTime_base1; // 1 base = 16.5ms
        public ushort wTime_base2; // 1 base = 16.5ms
        public ushort wTime_base3; // 1 base = 16.5ms
        public byte CtrlVal0;
        public byte CtrlVal1;
        public byte CtrlOem0;  // Special for 8297 A5 ++
        public byte CtrlOem1;  // Special for 8297 A5 --  
        /// <summary>
        /// The constructor leaves the zone masks, the second colour, wTime_base3 and MinBrightness
        /// at zero; callers set the zone bits themselves.
        /// </summary>
        public DataFormat_8297(byte mode, byte maxBri, uint uColor, ushort tOn, ushort tIntev, ushort ct, byte cv0, byte cv1, byte coem0)
        {
            this.Zone_Sel0 = 0;
            this.Zone_Sel1 = 0;
            this.Reserve0 = 0;
            this.Mode_Sel = mode;
            this.MaxBrightness = maxBri;
            this.MinBrightness = 0x00;
            this.dwColor0 = uColor;
            this.dwColor1 = 0;
            this.wTime_base0 = tOn;
            this.wTime_base1 = tIntev;
            this.wTime_base2 = ct;
            this.wTime_base3 = 0x0000;
            this.CtrlVal0 = cv0;
            this.CtrlVal1 = cv1;
            this.CtrlOem0 = coem0;    // This field must be equal to the specific value pre-defined in FW;
            this.CtrlOem1 = 0x00;    // Reserved.
        }
    }
}
