/*
 * Holds two flags, one for VGA and one for memory temperature inputs, both false until set. A
 * lazily created shared Instance is offered, but the public constructor also allows separate
 * objects. Equality compares both flags, and Clone copies them into a new object.
 */
using System;

namespace MB.CPNT.EZTune.Fan
{
    public class ExternalTemperatureInputInfo : IEquatable<ExternalTemperatureInputInfo>, ICloneable
    {
        #region "Declaration"

        private static ExternalTemperatureInputInfo m_instance = null;

        public ExternalTemperatureInputInfo()
        {
            VgaExist = false;
            MemoryExist = false;
        }

        /// <summary>
        /// Created on the first read and returned unchanged by every later read.
        /// </summary>
        public static ExternalTemperatureInputInfo Instance
        {
            get
            {
                if (null == m_instance)
                {
                    m_instance = new ExternalTemperatureInputInfo();
                }

                return m_instance;
            }
        }

        public bool VgaExist
        {
            get;
            set;
        }

        public bool MemoryExist
        {
            get;
            set;
        }
        #endregion

        #region "IEquatable"

        public bool Equals(ExternalTemperatureInputInfo other)
        {
            bool ret = false;

            if (null == other)
            {
                return ret;
            }

            if (VgaExist != other.VgaExist)
            {
                return ret;
            }

            if (MemoryExist != other.MemoryExist)
            {
                return ret;
            }

            ret = true;
            return ret;
        }
        #endregion

        #region "Clone"
        public virtual object Clone()
        {
            ExternalTemperatureInputInfo info = new ExternalTemperatureInputInfo
            {
                VgaExist = VgaExist,
                MemoryExist = MemoryExist
            };

            return info;
        }
        #endregion
    }
}
