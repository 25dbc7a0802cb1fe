/*
 * Drives a moving rainbow in a byte output buffer from a fourteen-entry palette in which black
 * alternates with purple, indigo, blue, green, yellow, orange and red. The constructor and
 * Initialize build the palette and set OutputConfig's buffer length and LED count, and ArrayCopy
 * is then called once per frame. On the first call, seen as OutputConfig.Index == -1, ArrayCopy
 * clears the buffer and FillAll repeats ArrayCopySpecifyColor to pre-fill it; each later call runs
 * one step. A step either writes part of the whole palette array or shifts the frame three bytes
 * toward the end and puts the current color at the front, then calls ColorConfig.Previous().
 */
using RgbCommon;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RgbMotherboard.IT8297_5702
{
    // 生成彩虹炫彩
    internal class ColorRainData : ColorEffectDataBase
    {
        /// <summary>
        /// The calibration is copied field by field into a separate RGBCalibration instance, so
        /// m_rgbCalibrateConfig is a different object from the caller's. The palette itself is
        /// built from newRGBCalibration and from newLedGroupInfo's brightness.
        /// </summary>
        public ColorRainData(RGBCalibration newRGBCalibration, int newOutputBufferLength, LedGroupInfo newLedGroupInfo)
        {
            OutputConfig = new ColorRainTempComboSet();
            OutputConfig.BufferLength = newOutputBufferLength;

            m_colorConfigs = new ColorRainComboSet();

            CloneTo(newLedGroupInfo, out m_groupInfo);

            m_rgbCalibrateConfig = new RGBCalibration();
            m_rgbCalibrateConfig.R = newRGBCalibration.R;
            m_rgbCalibrateConfig.G = newRGBCalibration.G;
            m_rgbCalibrateConfig.B = newRGBCalibration.B;

            // InitializeVariables reads iBriLv from newLedGroupInfo, the caller's object, not from
            // the clone in m_groupInfo. A null newLedGroupInfo therefore throws at that read.
            InitializeVariables(newRGBCalibration, newOutputBufferLength, newLedGroupInfo, ref m_colorConfigs);

            // LedCount is the number of palette entries, which is fourteen once
            // InitializeVariables has filled the buffer.
            OutputConfig.LedCount = m_colorConfigs.Buffer.Count;
        }

        /// <summary>
        /// Rebuilds state for a new calibration, buffer length or group while reusing the existing
        /// OutputConfig and palette objects when they are present. m_rgbCalibrateConfig is not
        /// touched here; the new palette uses newRGBCalibration directly.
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

            // Both lists of the old clone are emptied before m_groupInfo is replaced by a fresh
            // clone, so any other holder of that old object sees empty lists afterwards.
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

        /// <summary>
        /// Per-frame entry point. A null or empty destination returns without changing any state.
        /// Exceptions from the copy steps are logged and swallowed, so the destination can be left
        /// partly written.
        /// </summary>
        public override void ArrayCopy(Array destinationArray)
        {
            int iArrayLength = 0;
            bool bFinishingFirstLap = false;

            if (destinationArray == null || destinationArray.Length == 0)
            {
                return;
            }

            iArrayLength = destinationArray.Length;
            // Keeps OutputConfig.BufferLength equal to the real destination length, because every
            // later copy in this class is sized against destinationArray.Length.
            if (OutputConfig.BufferLength == 0 || OutputConfig.BufferLength != iArrayLength)
            {
                OutputConfig.BufferLength = iArrayLength;
            }

            try
            {
                // Index -1 means no frame has been drawn yet. Setting Index to 0 before FillAll
                // makes the first ArrayCopySpecifyColor call take its first-run, index-0 branch.
                if (OutputConfig.Index == -1)
                {
                    Array.Clear(destinationArray, 0, iArrayLength);
                    OutputConfig.Index = 0;
                    // FillAll runs at most OutputConfig.Count steps. It stops early once a step
                    // reports that IsFirstRun was already false.
                    FillAll(OutputConfig.Count, destinationArray);
                }
                else
                {
                    ArrayCopySpecifyColor(destinationArray, out bFinishingFirstLap);
                }
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex744]: ArrayCopy(), " + ex.Message, false);
            }
        }

        /// <summary>
        /// Fills the palette in a fixed order: black, purple, black, indigo, black, blue, black,
        /// green, black, yellow, black, orange, black, red. It leaves everything unchanged when the
        /// set or its Buffer is null. Otherwise it clears the buffer and sets Index to -1.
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

            Color cBlack = Color.Black;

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

            // Black entries use the two-argument constructor with no brightness level, while each
            // colored entry gets iBriLv.
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cBlack, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cPurple, iBriLv, newRGBCalibration));

            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cBlack, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cIndigo, iBriLv, newRGBCalibration));

            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cBlack, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cBlue, iBriLv, newRGBCalibration));

            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cBlack, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cGreen, iBriLv, newRGBCalibration));

            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cBlack, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cYellow, iBriLv, newRGBCalibration));

            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cBlack, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cOrange, iBriLv, newRGBCalibration));

            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cBlack, newRGBCalibration));
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(cRed, iBriLv, newRGBCalibration));
        }

        /// <summary>
        /// Applies the segments in list order, each with Array.Copy. Where two segments write the
        /// same destination range, the later one wins. A segment that reaches past either array
        /// makes Array.Copy throw.
        /// </summary>
        private void InnerArrayCopy(List<ArrayCopyParameter> sourceParameter, byte[] sourceArray, Array destinationArray)
        {
            int iSourceIndex = 0;
            int iDestinationIndex = 0;
            int iLength = 0;

            foreach (ArrayCopyParameter parameter in sourceParameter)
            {
                iSourceIndex = parameter.SourceIndex;
                iDestinationIndex = parameter.DestinationIndex;
                iLength = parameter.Length;
                Array.Copy(sourceArray, iSourceIndex, destinationArray, iDestinationIndex, iLength);
            }
        }

        /// <summary>
        /// Single-segment form of InnerArrayCopy, used by the first-run branch of
        /// ArrayCopySpecifyColor.
        /// </summary>
        private void InnerOneArrayCopy(ArrayCopyParameter sourceParameter, byte[] sourceArray, Array destinationArray)
        {
            int iSourceIndex = 0;
            int iDestinationIndex = 0;
            int iLength = 0;

            iSourceIndex = sourceParameter.SourceIndex;
            iDestinationIndex = sourceParameter.DestinationIndex;
            iLength = sourceParameter.Length;
            Array.Copy(sourceArray, iSourceIndex, destinationArray, iDestinationIndex, iLength);
        }
        // Calculate Array.Copy
        // destinationValue.SourceIndex為 下面的byte[] sourceArray複製位置
        // destinationValue.DestinationIndex為 回傳給上一層的destinationArray複製位置
        private void RetrieveArrayCopyParameter4FirstRun(int colorArrayLength,
           int outputBufferLength, int outputBufferIndex, out ArrayCopyParameter destinationValue)
        {
            // The segment is built from an offset, a length and outputBufferIndex, in that
            // argument order. For colorArrayLength 12, buffer 30 and index 24, only 6 bytes
            // remain, so the last 6 bytes of the color array (offset 6) are used. With index 10,
            // all 12 bytes from offset 0 fit.
            int iOffset = 0;
            int iLength = 0;

            destinationValue = null;           
            // Bytes from the write position to the end of the output buffer; this is the most a
            // single segment can write without wrapping.
            int iOutputBufferIndexToEndLength = outputBufferLength - outputBufferIndex;
            if (colorArrayLength > iOutputBufferIndexToEndLength)
            {
                iLength = iOutputBufferIndexToEndLength; // 不從第 0 個取, 太早前取完會導致第 一個輸出 的顏色 被剪斷
                iOffset = ColorArrayToEndOffset(colorArrayLength, iLength);
            }
            else
            {
                iOffset = 0;
                iLength = colorArrayLength; // 不夠一個循環
            }
            destinationValue = new ArrayCopyParameter(iOffset, iLength, outputBufferIndex);
        }

        /// <summary>
        /// Clears the list, then adds the head segment: the color array from offset 0 at
        /// outputBufferIndex, clipped to the bytes left before the end.
        /// RetrieveArrayCopyParameter4Backward then appends segments for the bytes before
        /// outputBufferIndex. A null list produces nothing.
        /// </summary>
        private void RetrieveArrayCopyParameter(int colorArrayLength,
            int outputBufferLength, int outputBufferIndex, ref List<ArrayCopyParameter> destinationValue)
        {
            int iOffset = 0;
            int iLength = 0;
            int iOutputBufferIndexToEndLength = 0;

            if (destinationValue == null)
            {
                return;
            }
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            iOutputBufferIndexToEndLength = outputBufferLength - outputBufferIndex;
            if (colorArrayLength > iOutputBufferIndexToEndLength)
            {
                iLength = iOutputBufferIndexToEndLength;
            }
            else
            {
                iLength = colorArrayLength;
            }
            iOffset = 0;
            destinationValue.Add(new ArrayCopyParameter(iOffset, iLength, outputBufferIndex));
            // 複製第二份 head
            RetrieveArrayCopyParameter4Backward(colorArrayLength, outputBufferLength, outputBufferIndex, ref destinationValue);
        }

        /// <summary>
        /// Builds up to three segments. The first is the head at outputBufferIndex. The second
        /// wraps any overflow of the color array to position 0. The third fills the area before the
        /// head with the color array's tail. A null list produces nothing.
        /// </summary>
        private void RetrieveArrayCopyParameter4FistRun(int colorArrayLength,
            int outputBufferLength, int outputBufferIndex, ref List<ArrayCopyParameter> destinationValue)
        {
            int iOffset = 0;
            int iLength = 0;
            int iOutputBufferIndexToEndLength = 0;
            int iRemainLength = 0;

            if (destinationValue == null)
            {
                return;
            }
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            iOutputBufferIndexToEndLength = outputBufferLength - outputBufferIndex;
            if (colorArrayLength > iOutputBufferIndexToEndLength)
            {
                iLength = iOutputBufferIndexToEndLength;
            }
            else
            {
                iLength = colorArrayLength;
            }
            iOffset = 0;
            destinationValue.Add(new ArrayCopyParameter(iOffset, iLength, outputBufferIndex));
            // 複製第二份 head
            if (outputBufferIndex + colorArrayLength > outputBufferLength)
            {
                // For color 12, buffer 30 and index 24: toEnd is 6, so the head writes bytes 0..5
                // at 24..29. The remaining 6 bytes come from offset 6 and are written at position
                // 0.
                iRemainLength = colorArrayLength - iOutputBufferIndexToEndLength;
                iOffset = ColorArrayToEndOffset(colorArrayLength, iRemainLength);
                if (iOffset == -1)
                {
                    iOffset = 0;
                }
                destinationValue.Add(new ArrayCopyParameter(iOffset, iRemainLength, 0));
            }
            // 補尾 components
            if (outputBufferIndex >= 3 && outputBufferIndex <= colorArrayLength)
            {
                // For color 12 and index 9, the last 9 bytes (offset 3) go to positions 0..8,
                // directly before the head at 9, so the pattern runs on without a gap.
                iRemainLength = outputBufferIndex;
                iOffset = ColorArrayToEndOffset(colorArrayLength, iRemainLength);
                if (iOffset < 0)
                {
                    iOffset = 0;
                }
                destinationValue.Add(new ArrayCopyParameter(iOffset, iRemainLength, 0));
            }
            else
            {
                // 循環完畢 做 RGB 補齊
                iRemainLength = outputBufferIndex - colorArrayLength;
                // When outputBufferIndex exceeds the color array, only outputBufferIndex -
                // colorArrayLength bytes from the array's end are placed at 0. An index below 3
                // gives a negative count here, and no segment is added.
                if (iRemainLength >= 0)
                {
                    iOffset = ColorArrayToEndOffset(colorArrayLength, iRemainLength);
                    if (iOffset < 0)
                    {
                        iOffset = 0;
                    }
                    destinationValue.Add(new ArrayCopyParameter(iOffset, iRemainLength, 0));
                }
            }
        }

        /// <summary>
        /// Builds the same segment list as RetrieveArrayCopyParameter4FistRun, step for step: head,
        /// wrapped overflow at 0, then tail fill before the head.
        /// </summary>
        private void RetrieveArrayCopyParameter4AfterFistRun(int colorArrayLength,
            int outputBufferLength, int outputBufferIndex, ref List<ArrayCopyParameter> destinationValue)
        {
            int iOffset = 0;
            int iLength = 0;
            int iOutputBufferIndexToEndLength = 0;
            int iRemainLength = 0;

            if (destinationValue == null)
            {
                return;
            }
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            iOutputBufferIndexToEndLength = outputBufferLength - outputBufferIndex;
            if (colorArrayLength > iOutputBufferIndexToEndLength)
            {
                iLength = iOutputBufferIndexToEndLength;
            }
            else
            {
                iLength = colorArrayLength;
            }
            iOffset = 0;
            destinationValue.Add(new ArrayCopyParameter(iOffset, iLength, outputBufferIndex));
            // 複製第二份 head
            if (outputBufferIndex + colorArrayLength > outputBufferLength)
            {
                iRemainLength = colorArrayLength - iOutputBufferIndexToEndLength;
                iOffset = ColorArrayToEndOffset(colorArrayLength, iRemainLength);
                if (iOffset == -1)
                {
                    iOffset = 0;
                }
                destinationValue.Add(new ArrayCopyParameter(iOffset, iRemainLength, 0));
            }
            // 補尾 components
            if (outputBufferIndex >= 3 && outputBufferIndex <= colorArrayLength)
            {
                iRemainLength = outputBufferIndex;
                iOffset = ColorArrayToEndOffset(colorArrayLength, iRemainLength);
                if (iOffset < 0)
                {
                    iOffset = 0;
                }
                destinationValue.Add(new ArrayCopyParameter(iOffset, iRemainLength, 0));
            }
            else
            {
                // 循環完畢 做 RGB 補齊
                iRemainLength = outputBufferIndex - colorArrayLength;
                if (iRemainLength >= 0)
                {
                    iOffset = ColorArrayToEndOffset(colorArrayLength, iRemainLength);
                    if (iOffset < 0)
                    {
                        iOffset = 0;
                    }
                    destinationValue.Add(new ArrayCopyParameter(iOffset, iRemainLength, 0));
                }
            }
        }

        /// <summary>
        /// Adds the segments that cover positions before outputBufferIndex. When 3 ≤ index ≤
        /// colorArrayLength, it adds one segment of the array's tail at 0. Nothing is added when
        /// the index is below 3 and within the array length.
        /// </summary>
        private void RetrieveArrayCopyParameter4Backward(int colorArrayLength,
           int outputBufferLength, int outputBufferIndex, ref List<ArrayCopyParameter> destinationValue)
        {
            int iLength = 0;
            int iOffset = 0;

            if (outputBufferIndex >= 3 && outputBufferIndex <= colorArrayLength)
            {
                RetrieveArrayCopyParameter4SubBackward(colorArrayLength,
                    outputBufferLength, outputBufferIndex, ref destinationValue);
            }
            else
            {
                if (outputBufferIndex > colorArrayLength)
                {
                    // The loop walks backwards in steps of colorArrayLength. For color 12, buffer
                    // 60 and index 30, it adds a full copy at 18, then a full copy at 6, and
                    // finally the last 6 bytes at 0 through SubBackward, where it breaks.
                    iLength = outputBufferIndex;

                    while (true)
                    {
                        if (iLength > colorArrayLength)
                        {
                            iOffset = iLength - colorArrayLength;
                            if (iOffset <= 0)
                            {
                                LogFile.wrLog("[warr528]: destination index  <= 0", false);
                                break;
                            }
                            RetrieveArrayCopyParameter4SubForwarder(colorArrayLength,
                                outputBufferLength, iOffset, ref destinationValue);
                            if (iOffset <= 0)
                            {
                                LogFile.wrLog("[warr529]: destination index  <= 0", false);
                                break;
                            }
                        }
                        else
                        {
                            if (iLength >= 3 && iLength <= colorArrayLength)
                            {
                                RetrieveArrayCopyParameter4SubBackward(colorArrayLength,
                                    outputBufferLength, iLength, ref destinationValue);
                                break;
                            }
                        }

                        iLength = iOffset;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the last outputBufferIndex bytes of the color array and places them at 0, because
        /// iSubOutputBufferIndex works out to outputBufferIndex - outputBufferIndex. An offset of
        /// -1 from the helper is clamped to 0.
        /// </summary>
        private void RetrieveArrayCopyParameter4SubBackward(int colorArrayLength,
           int outputBufferLength, int outputBufferIndex, ref List<ArrayCopyParameter> destinationValue)
        {
            int iOffset = 0;
            int iLength = 0;
            int iSubOutputBufferIndex = 0;

            iLength = outputBufferIndex;
            iOffset = ColorArrayToEndOffset(colorArrayLength, iLength);
            if (iOffset < 0)
            {
                iOffset = 0;
            }
            iSubOutputBufferIndex = outputBufferIndex - iLength;
            destinationValue.Add(new ArrayCopyParameter(iOffset, iLength, iSubOutputBufferIndex));
        }

        /// <summary>
        /// When a whole color array fits between outputBufferIndex and the end of the buffer, the
        /// full array is placed there. Otherwise the array's last outputBufferIndex bytes are
        /// placed at 0 instead. For color 12, buffer 20 and index 10, only 10 bytes remain, so
        /// offset 2 is written at 0.
        /// </summary>
        private void RetrieveArrayCopyParameter4SubForwarder(int colorArrayLength,
           int outputBufferLength, int outputBufferIndex, ref List<ArrayCopyParameter> destinationValue)
        {
            int iLength = 0;
            int iOffset = 0;
            int iSubOutputBufferIndex = 0;

            iSubOutputBufferIndex = outputBufferIndex;

            if (outputBufferLength - outputBufferIndex >= colorArrayLength)
            {
                iOffset = 0;
                iLength = colorArrayLength;
            }
            else
            {
                iLength = outputBufferIndex;
                iOffset = ColorArrayToBeginOffset(colorArrayLength, iLength);
                if (iOffset < 0)
                {
                    iOffset = 0;
                }
                iSubOutputBufferIndex = outputBufferIndex - iLength;
            }
            destinationValue.Add(new ArrayCopyParameter(iOffset, iLength, iSubOutputBufferIndex));
        }

        /// <summary>
        /// Returns colorArrayLength - copyLength, which is the start of the array's last copyLength
        /// bytes: 12 and 5 give 7. It returns -1 when either value is zero or negative. The result
        /// is also negative when copyLength exceeds colorArrayLength, so callers clamp values below
        /// 0.
        /// </summary>
        private int ColorArrayToBeginOffset(int colorArrayLength, int copyLength)
        {
            int iOffset = -1;
            if (colorArrayLength <= 0 || copyLength <= 0)
            {
                return iOffset;
            }
            iOffset = colorArrayLength - copyLength;
            return iOffset;
        }

        /// <summary>
        /// Same arithmetic as ColorArrayToBeginOffset: 12 and 5 give 7, and a non-positive input
        /// gives -1.
        /// </summary>
        private int ColorArrayToEndOffset(int colorArrayLength, int copyLength)
        {
            int iOffset = -1;
            if (colorArrayLength <= 0 || copyLength <= 0)
            {
                return iOffset;
            }
            iOffset = colorArrayLength - copyLength;
            return iOffset;
        }

        /// <summary>
        /// Runs up to physicalLedAmount steps; zero or a negative amount writes nothing. The shared
        /// OutputConfig and ColorConfig state advances with every step taken.
        /// </summary>
        private void FillAll(int physicalLedAmount, Array destinationArray)
        {
            bool bCopyFinished = false;

            if (physicalLedAmount == 0)
            {
                return;
            }

            for (int i = 0; i < physicalLedAmount; i++)
            {
                ArrayCopySpecifyColor(destinationArray, out bCopyFinished);
                if (bCopyFinished == true)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// One animation step. Unlike ArrayCopy, it throws ArgumentNullException for an empty
        /// destination as well as for a null one. pbFinishingFirstLap reports !IsFirstRun as read
        /// before the step.
        /// </summary>
        private void ArrayCopySpecifyColor(Array destinationArray, out bool pbFinishingFirstLap)
        {
            int iOffset = 0;
            int iLength = 0;
            int iArrayLength = 0;
            int iOutputIndex = 0;

            bool bIsFirstRun = false;
            int iIndex = -1;

            byte[] byCurrentColorArray = null;

            ArrayCopyParameter objParameter = null;

            pbFinishingFirstLap = false;

            if (destinationArray == null || destinationArray.Length == 0)
            {
                throw new ArgumentNullException();
            }

            iArrayLength = destinationArray.Length;
            if (OutputConfig.BufferLength == 0 || OutputConfig.BufferLength != iArrayLength)
            {
                OutputConfig.BufferLength = iArrayLength;
            }

            bIsFirstRun = OutputConfig.IsFirstRun;
            iIndex = OutputConfig.Index;
            iOutputIndex = OutputConfig.ToOutputIndex();
            pbFinishingFirstLap = (!bIsFirstRun);

            List<ArrayCopyParameter> lstArrayCopyParameter = new List<ArrayCopyParameter>();
            if (iIndex == 0 && bIsFirstRun)
            {
                // IsArrayAll is raised only around this GetArray call, so the whole palette comes
                // back as one byte array. The flag is reset at once so later GetArray calls are
                // not affected.
                ColorConfig.IsArrayAll = true;
                byCurrentColorArray = ColorConfig.GetArray();
                ColorConfig.IsArrayAll = false;

                RetrieveArrayCopyParameter4FirstRun(
                    byCurrentColorArray.Length, destinationArray.Length, iOutputIndex, out objParameter);
                InnerOneArrayCopy(objParameter, byCurrentColorArray, destinationArray);

                ColorConfig.Previous();
            }
            else
            {
                // Shifts the frame three bytes toward the end, so the last three bytes drop off.
                // The variables are used as they stand here: iLength holds the source index,
                // iOutputIndex the destination index and iOffset the count.
                Array backupArray = Array.CreateInstance(typeof(byte), destinationArray.Length);
                Array.Copy(destinationArray, backupArray, destinationArray.Length);

                iLength = 0;
                iOutputIndex = 3;
                iOffset = backupArray.Length - 3;
                Array.Copy(backupArray, iLength, destinationArray, iOutputIndex, iOffset);

                // The current color is written at position 0. For a 9-byte buffer holding A B C (3
                // bytes each), the shift gives A A B, and writing X then gives X A B.
                byCurrentColorArray = ColorConfig.GetArray();
                iLength = 0;
                iOutputIndex = 0;
                iOffset = byCurrentColorArray.Length;
                Array.Copy(byCurrentColorArray, iLength, destinationArray, iOutputIndex, byCurrentColorArray.Length);

                // Previous() is called once per step in both branches, so the palette position
                // changes in step with the frames written.
                ColorConfig.Previous();
            }
        }
    }
}
