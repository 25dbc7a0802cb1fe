/*
 * Cycles a seven-entry rainbow palette, red through purple, into a byte output buffer at the
 * group's brightness level. The constructor and Initialize build the palette and set
 * OutputConfig's buffer length and LED count. ArrayCopy's first call (OutputConfig.Index == -1)
 * paints every three-byte slot with the palette's last entry, and later calls advance ColorConfig
 * whenever OutputConfig reports its start index, then write the current color at ToOutputIndex().
 */
using RgbCommon;
using System;
using System.Drawing;

namespace RgbMotherboard.IT8297_5702
{
    internal class RecoverData : ColorEffectDataBase
    {
        /// <summary>
        /// The calibration values are copied into a separate RGBCalibration instance. LedCount
        /// becomes the palette size, seven once InitializeVariables has filled it.
        /// </summary>
        public RecoverData(RGBCalibration newRGBCalibration, int newOutputBufferLength, LedGroupInfo newLedGroupInfo)
        {
            OutputConfig = new ColorTempComboSet();
            OutputConfig.BufferLength = newOutputBufferLength;

            m_colorConfigs = new ColorComboSet();

            CloneTo(newLedGroupInfo, out m_groupInfo);

            m_rgbCalibrateConfig = new RGBCalibration();
            m_rgbCalibrateConfig.R = newRGBCalibration.R;
            m_rgbCalibrateConfig.G = newRGBCalibration.G;
            m_rgbCalibrateConfig.B = newRGBCalibration.B;

            InitializeVariables(newRGBCalibration, newOutputBufferLength, newLedGroupInfo, ref m_colorConfigs);

            OutputConfig.LedCount = m_colorConfigs.Buffer.Count;
        }

        /// <summary>
        /// Reuses existing objects where present, empties and replaces the group-info clone, and
        /// rebuilds the palette with newRGBCalibration. m_rgbCalibrateConfig is left as the
        /// constructor set it.
        /// </summary>
        public override void Initialize(RGBCalibration newRGBCalibration, int newOutputBufferLength, LedGroupInfo newLedGroupInfo)
        {
            if (OutputConfig == null)
            {
                OutputConfig = new ColorTempComboSet();
            }
            OutputConfig.BufferLength = newOutputBufferLength;

            if (m_colorConfigs == null)
            {
                m_colorConfigs = new ColorRainComboSet();
            }

            if (m_groupInfo != null)
            {
                if (m_groupInfo.lstSectionInfo.Count > 0)
                {
                    m_groupInfo.lstSectionInfo.Clear();
                }

                if (m_groupInfo.lstExpColor.Count > 0)
                {
                    m_groupInfo.lstExpColor.Clear();
                }

                m_groupInfo = null;
            }

            CloneTo(newLedGroupInfo, out m_groupInfo);

            InitializeVariables(newRGBCalibration, newOutputBufferLength, newLedGroupInfo, ref m_colorConfigs);

            OutputConfig.LedCount = m_colorConfigs.Buffer.Count;
        }

        public override void ArrayCopy(Array destinationArray)
        {
            int iArrayReceiveLength = 0;
            int iOffset = 0;
            byte[] byCurrentColorArray = null;

            int iIndex = 0;

            if (destinationArray == null || destinationArray.Length == 0)
            {
                return;
            }
            iArrayReceiveLength = destinationArray.Length;
            if (OutputConfig.BufferLength == 0 || OutputConfig.BufferLength != iArrayReceiveLength)
            {
                OutputConfig.BufferLength = iArrayReceiveLength;
                // After a buffer-length change, an Index at or past Count is reset to 0, so the
                // write position restarts instead of pointing beyond the new range.
                if (OutputConfig.Index >= OutputConfig.Count)
                {
                    OutputConfig.Index = 0;
                }
            }

            if (OutputConfig.Index == -1)
            {
                // Uses the last palette entry, purple after InitializeVariables. An empty palette
                // leaves a cleared buffer instead.
                iIndex = ColorConfig.Buffer.Count - 1;
                if (iIndex >= 0)
                {
                    FillAll(ColorConfig.Buffer[iIndex], destinationArray);
                }
                else
                {
                    Array.Clear(destinationArray, 0, iArrayReceiveLength);
                }
                OutputConfig.Index = 0;
                return;
            }

            if (OutputConfig.IsStartIndex() == true)
            {
                ColorConfig.Next();
            }

            byCurrentColorArray = ColorConfig.GetArray();

            // There is no try/catch here, so if the color bytes run past the end of the
            // destination, Array.Copy's exception reaches the caller.
            iOffset = OutputConfig.ToOutputIndex(); // Effect index same as TempAlterntate
            Array.Copy(byCurrentColorArray, 0, destinationArray, iOffset, byCurrentColorArray.Length);
        }

        // Color length align with destination output buffer
        private void FillAll(myColorObj_v2 specifyColor, Array destinationArray)
        {
            // A null color leaves the buffer untouched. The first three bytes of the
            // brightness-applied array go into every three-byte slot. The destination length must
            // be a multiple of three: with 10 bytes, the step at i = 9 exceeds the array and
            // Array.Copy throws.
            byte[] colorArray = null;

            if (specifyColor == null)
            {
                return;
            }

            colorArray = specifyColor.GetApplyBriLvArray();
            for (int i = 0; i < destinationArray.Length; i = i + 3)
            {
                Array.Copy(colorArray, 0, destinationArray, i, 3);
            }
        }

        /// <summary>
        /// Unlike ColorRainData, the palette has no black separators. All seven colors carry
        /// iBriLv, and Index is set to -1. A null set or Buffer leaves it unchanged.
        /// </summary>
        private void InitializeVariables(RGBCalibration newRGBCalibration, int newOutputBufferLength, LedGroupInfo newLedGroupInfo, ref ColorComboSet pOutputColorConfigs)
        {
            Color cRed = Color.FromArgb(0xFF, 0, 0);
            Color cOrange = Color.FromArgb(0xFF, 0x7F, 00);
            Color cYellow = Color.FromArgb(0xFF, 0xFF, 00);
            Color cGreen = Color.FromArgb(00, 0xFF, 00);
            Color cBlue = Color.FromArgb(00, 00, 0xFF);
            Color cIndigo = Color.FromArgb(0x4B, 00, 0x82);
            Color cPurple = Color.FromArgb(0x94, 00, 0xD3);

            int iBriLv = 0;

            if (pOutputColorConfigs == null)
            {
                return;
            }
            if (pOutputColorConfigs.Buffer == null)
            {
                return;
            }
            if (pOutputColorConfigs.Buffer.Count > 0)
            {
                pOutputColorConfigs.Buffer.Clear();
            }
            pOutputColorConfigs.Index = -1;
            iBriLv = newLedGroupInfo.iBriLv;

            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cRed, iBriLv, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cOrange, iBriLv, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cYellow, iBriLv, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cGreen, iBriLv, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cBlue, iBriLv, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cIndigo, iBriLv, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cPurple, iBriLv, newRGBCalibration));
        }
    }
}
