/*
 * Picks default smart-fan levels for the CPU fan and the system fans from the detected processor.
 * Intel and unrecognised vendors keep Auto for the CPU fan and Advanced for the system fans. AMD
 * processors are decoded from their signature, and an AM5 socket moves the CPU fan to Advanced as
 * well. The result is computed once in the constructor and kept in settable properties.
 */
using MB.CPNT.EZTune.Languages;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.SIV.Profile.CoolingDevice.Fan;

namespace MB.CPNT.EZTune.Fan
{
    internal class FanDefaultModeSwitch
    {
        #region "Declaration"

        private static FanDefaultModeSwitch m_instance = null;

        public FanDefaultModeSwitch()
        {
            ProcessorVendors vendor = ProcessorVendors.Intel;
            uint signature = 0;
            SmartFanLevels cpuDefaultFanMode = SmartFanLevels.Auto;
            SmartFanLevels systemDefaultFanMode = SmartFanLevels.Advanced;

            CpuLevel = SmartFanLevels.Auto;
            SystemLevel = SmartFanLevels.Advanced;

            ProcessorInterpretor.GetManuature(out vendor, out signature);

            if (vendor == ProcessorVendors.Intel)
            {
            }
            else if (vendor == ProcessorVendors.Amd)
            {
                ToMode4AmdPlatform(signature, out cpuDefaultFanMode, out systemDefaultFanMode);
            }
            else
            {
                cpuDefaultFanMode = SmartFanLevels.Auto;
                systemDefaultFanMode = SmartFanLevels.Advanced;
            }
            CpuLevel = cpuDefaultFanMode;
            SystemLevel = systemDefaultFanMode;
        }

        /// <summary>
        /// Created on first access; the processor query runs at that moment and is not repeated.
        /// </summary>
        public static FanDefaultModeSwitch Instance
        {
            get
            {
                if (null == m_instance)
                {
                    m_instance = new FanDefaultModeSwitch();
                }

                return m_instance;
            }

        }

        public SmartFanLevels CpuLevel
        {
            get;
            set;
        }

        public SmartFanLevels SystemLevel
        {
            get;
            set;
        }

        #endregion

        #region "Internal"

        private void ToMode4AmdPlatform(uint cpuSignature, out SmartFanLevels pCpuFanMode, out SmartFanLevels pSystemFanMode)
        {
            AmdCodeNames codeName = AmdCodeNames.Unknown;
            AmdSocketTypes socketType = AmdSocketTypes.Unfounded;

            pCpuFanMode = SmartFanLevels.Auto;
            pSystemFanMode = SmartFanLevels.Advanced;

            // A zero signature skips decoding and keeps the Auto/Advanced defaults.
            if (0 == cpuSignature)
            {
                return;
            }

            AmdCPUParser.ToCodeName(cpuSignature, out codeName, out socketType);

            // Any socket other than AM5, including one that was not recognised, keeps the defaults
            // set above.
            if (socketType == AmdSocketTypes.AM5)
            {
                pCpuFanMode = SmartFanLevels.Advanced;
                pSystemFanMode = SmartFanLevels.Advanced;
            }
        }
        #endregion
    }
}
