/*
 * Produces frames of a meteor effect: a single-color trail of up to four brightness steps, copied
 * into an output byte buffer in 3-byte slots at a position taken from OutputConfig. The
 * constructor or Initialize must run first. They build the trail steps in m_colorConfigs and set
 * OutputConfig.LedCount to the step count. ArrayCopy then runs once per frame: it clears the
 * destination, takes the trail bytes from ColorConfig and overlays any expected colors from
 * GroupInfo. It then copies the trail either whole or split by index-specific tables while it
 * enters the strip or wraps around its end. Exceptions during a frame are logged, not thrown.
 */
using RgbCommon;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RgbMotherboard.IT8297_5702
{
    class MeteorData : ColorEffectDataBase
    {
        /*************************************
         * 亮度等級劃分 -- 階梯數量: 4
         * 0.05
         * 0.20
         * 0.60
         * 1.00
         *************************************/
        private double[] bri_percentage = new double[]{ 0.05, 0.20, 0.60, 1 };

        /// <summary>
        /// Builds a meteor OutputConfig and a plain ColorComboSet for the trail steps, then derives
        /// the trail from the group's color and brightness; OutputConfig.LedCount ends up as the
        /// number of steps InitializeVariables added, between 0 and 4.
        /// </summary>
        public MeteorData(RGBCalibration newRGBCalibration, int newOutputBufferLength, LedGroupInfo newLedGroupInfo) : base()
        {
            OutputConfig = new ColorMeteorTempComboSet();
            OutputConfig.BufferLength = newOutputBufferLength;

            m_colorConfigs = new ColorComboSet();

            CloneTo(newLedGroupInfo, out m_groupInfo);

            m_sectionNumberTable = new List<int>();
            // ToSectionNumberTable reads m_groupInfo, so it has to follow CloneTo.
            ToSectionNumberTable(m_groupInfo, ref m_sectionNumberTable);

            // A new RGBCalibration is built from the three channel values, so this field is a
            // separate instance from the caller's argument.
            m_rgbCalibrateConfig = new RGBCalibration
            {
                R = newRGBCalibration.R,
                G = newRGBCalibration.G,
                B = newRGBCalibration.B
            };

            // InitializeVariables reads only iLedColor and iBriLv from the group info passed in,
            // and uses the calibration values as channel positions in the brightness-applied byte
            // array.
            InitializeVariables(newRGBCalibration, newOutputBufferLength, newLedGroupInfo, ref m_colorConfigs);
            // Must come after InitializeVariables, because ArrayCopy treats source indices below
            // LedCount as the trail still entering the strip.
            OutputConfig.LedCount = m_colorConfigs.Buffer.Count;
        }

        /// <summary>
        /// Rebuilds the effect for new settings on an existing instance; unlike the constructor it
        /// keeps any OutputConfig and m_colorConfigs that already exist and creates fallback
        /// objects only when they are null.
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
            // The previous group info's section and expected-color lists are emptied and the
            // reference dropped before CloneTo fills m_groupInfo again.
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

            if (m_sectionNumberTable == null)
            {
                m_sectionNumberTable = new List<int>();
            }
            ToSectionNumberTable(m_groupInfo, ref m_sectionNumberTable);

            m_rgbCalibrateConfig = new RGBCalibration
            {
                R = newRGBCalibration.R,
                G = newRGBCalibration.G,
                B = newRGBCalibration.B
            };

            InitializeVariables(newRGBCalibration, newOutputBufferLength, newLedGroupInfo, ref m_colorConfigs);
            // As in the constructor, the step count is known only after InitializeVariables has
            // refilled the buffer.
            OutputConfig.LedCount = m_colorConfigs.Buffer.Count;
        }

        /// <summary>
        /// 將色彩隨機陣列資料複製到目標陣列裡面
        /// 可使用跑馬燈效果(取得的色彩陣列長度必須剛好為node長度)
        /// 可直接使用陣列複製(取得的色彩陣列長度必須剛好為IO buffer長度)
        /// </summary>
        /// <param name="destinationArray"></param>
        public override void ArrayCopy(Array destinationArray)
        {
            int iBufferLength = 0;
            int iSourceIndex = 0;
            int iDestinationIndex = 0;
            int iCopyLength = 0;
            int ledCount = 0;
            int iDataCopyLength = 0;
            byte[] source = null;
            byte[] summaryArray = null;
            List<ArrayCopyParameter> lstArrayCopyParameter = null;

            // A null or empty destination returns at once and leaves all state untouched.
            if (destinationArray == null || destinationArray.Length == 0)
            {
                return;
            }

            iBufferLength = destinationArray.Length;
            // When the destination size differs from BufferLength, BufferLength is resynced to it
            // and an Index that is not below Count is wrapped back to 0.
            if (OutputConfig.BufferLength == 0 || OutputConfig.BufferLength != iBufferLength)
            {
                OutputConfig.BufferLength = iBufferLength;
                if (OutputConfig.Index >= OutputConfig.Count)
                {
                    OutputConfig.Index = 0;
                }
            }

            try
            {
                // This branch yields one all-zero frame and draws no trail on that call.
                if (OutputConfig.Index == -1) // --- 每次執行時，初始Index為0
                {
                    Array.Clear(destinationArray, 0, iBufferLength);
                    OutputConfig.Index = 0;
                }
                else
                {
                    Array.Clear(destinationArray, 0, iBufferLength);
                    // ColorConfig advances only when IsStartIndex() is true, not on every frame.
                    if (OutputConfig.IsStartIndex())
                    {
                        ColorConfig.Next();
                    }

                    source = ColorConfig.GetArray();

                    // iSourceIndex is the logical head position, iDestinationIndex the byte offset
                    // OutputConfig maps it to, and ledCount the number of trail steps.
                    iSourceIndex = OutputConfig.Index;
                    iDestinationIndex = OutputConfig.ToOutputIndex();
                    ledCount = OutputConfig.LedCount;

                    // Expected colors are overlaid onto a copy and written back into source, so
                    // the copies below see the overlaid bytes. The first overlay paints positions
                    // at and behind the head. The tail overlay, used only after the first run
                    // while the head is among the first ledCount positions, paints positions that
                    // wrapped to the end of the strip.
                    if (GroupInfo.lstExpColor.Count > 0)
                    {
                        summaryArray = GetfExpectColorArrayByIndexEx(iSourceIndex, GroupInfo, source);
                        if (summaryArray != null)
                        {
                            Array.Copy(summaryArray, source, source.Length);
                        }

                        if (!OutputConfig.IsFirstRun && iSourceIndex < ledCount)
                        {
                            summaryArray = GetTailExpectColorArrayByIndexEx(iSourceIndex, GroupInfo, OutputConfig.Count, source);
                            // No null check is needed here: GetTailExpectColorArrayByIndexEx
                            // returns a new array on every path.
                            Array.Copy(summaryArray, source, source.Length);
                        }
                    }

                    lstArrayCopyParameter = new List<ArrayCopyParameter>();

                    // Index tables are used only while the head is among the first ledCount
                    // positions (at most 4), where part of the trail is off the start; their
                    // destination offsets are absolute, not relative to iDestinationIndex.
                    if (iSourceIndex >= 0 && (iSourceIndex < ledCount && iSourceIndex < OutputConfig.Count))
                    {
                        if (OutputConfig.IsFirstRun)
                        {
                            RetrieveArrayCopyParameter4FistRun(iSourceIndex, OutputConfig.Count, ref lstArrayCopyParameter);
                        }
                        else
                        {
                            RetrieveArrayCopyParameter4AfterFistRun(iSourceIndex, OutputConfig.Count, ref lstArrayCopyParameter);
                        }
                    }
                    else
                    {
                        // Otherwise the whole trail is copied from source byte 0 to
                        // iDestinationIndex, trimmed to the bytes left in the destination.
                        // Example: a 30-byte destination, iDestinationIndex 24 and a 12-byte
                        // source give a 6-byte copy.
                        iSourceIndex = 0;
                        iCopyLength = destinationArray.Length - iDestinationIndex;
                        if (source.Length >= iCopyLength)
                        {
                            iDataCopyLength = iCopyLength;
                        }
                        else
                        {
                            iDataCopyLength = source.Length;
                        }

                        lstArrayCopyParameter.Add(new ArrayCopyParameter(iSourceIndex, iDataCopyLength, iDestinationIndex));
                    }

                    // An empty parameter list, which several tables return for some counts or
                    // indices, leaves the frame cleared.
                    foreach (ArrayCopyParameter acp in lstArrayCopyParameter)
                    {
                        iSourceIndex = acp.SourceIndex;
                        iDestinationIndex = acp.DestinationIndex;
                        iDataCopyLength = acp.Length;
                        Array.Copy(source, iSourceIndex, destinationArray, iDestinationIndex, iDataCopyLength);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including an out-of-range copy, is logged, and the frame keeps
                // whatever was copied before it.
                LogFile.wrLog("[ex729]: ArrayCopy(), " + ex.Message, false);
            }
        }

        /// <summary>
        /// Fills pOutputColorConfigs.Buffer with one entry per trail step. Each entry is the group
        /// color after its brightness level is applied, then scaled by a bri_percentage factor. A
        /// null config or buffer returns early. An LED amount of 0 also returns early, after the
        /// buffer was cleared, so it stays empty.
        /// </summary>
        private void InitializeVariables(RGBCalibration newRGBCalibration, int newOutputBufferLength, LedGroupInfo newLedGroupInfo, ref ColorComboSet pOutputColorConfigs)
        {
            Color color = Color.FromArgb(newLedGroupInfo.iLedColor);
            byte[] briColorArray = null;
            int ledAmount = 0;
            int firstStep = 0;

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
            pOutputColorConfigs.Index = 0;
            pOutputColorConfigs.IsArrayAll = true;

            briColorArray = new myColorObj_v2(color, newLedGroupInfo.iBriLv, newRGBCalibration).GetApplyBriLvArray();
            ColorComboSet.CalculateLedAmount(newOutputBufferLength, out ledAmount);
            if (ledAmount == 0)
            {
                return;
            }

            // Shorter outputs drop the dimmest steps: more than 4 LEDs keep all four factors, 4
            // keep 0.20, 0.60 and 1.00, 3 keep 0.60 and 1.00, and any other nonzero amount keeps
            // only 1.00.
            if (ledAmount > 4) {
                firstStep = 1;
            } else if (ledAmount == 4) {
                firstStep = 2;
            } else if (ledAmount == 3) {
                firstStep = 3;
            } else {
                firstStep = 4;
            }

            // Steps are added dimmest first; the copy tables take the last 3 bytes of the source
            // as the head, the brightest step.
            for (int i = firstStep; i <= 4; i++)
            {
                pOutputColorConfigs.Buffer.Add(new myColorObj_v2(briColorArray[newRGBCalibration.R], briColorArray[newRGBCalibration.G], briColorArray[newRGBCalibration.B], bri_percentage[(i - 1)], newRGBCalibration));
            }
        }

        /// <summary>
        /// Clears destinationValue and picks the first-run table by OutputConfig.Count: the fixed
        /// four-step table for more than 4, the length-scaled table otherwise.
        /// </summary>
        private void RetrieveArrayCopyParameter4FistRun(int outputLedIndex, int outputLedCount, ref List<ArrayCopyParameter> destinationValue)
        {
            if (destinationValue == null)
            {
                return;
            }
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (outputLedCount > 4)
            {
                RetrieveArrayCopyParameter4FistRunGreat4(outputLedIndex, outputLedCount, ref destinationValue);
            }
            else
            {
                RetrieveArrayCopyParameter4FistRunLess4(outputLedIndex, outputLedCount, ref destinationValue);
            }
        }

        /// <summary>
        /// At head index n (0 to 3) copies the brightest 3*(n+1) bytes to the start of the
        /// destination, so the trail grows in from the edge: index 0 takes bytes 9 to 11, index 3
        /// the full 12 bytes. Other indices add nothing.
        /// </summary>
        private void RetrieveArrayCopyParameter4FistRunGreat4(int outputLedIndex, int outputLedCount, ref List<ArrayCopyParameter> destinationValue)
        {
            if (destinationValue == null)
            {
                return;
            }
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            switch (outputLedIndex)
            {
                case 0:
                    destinationValue.Add(new ArrayCopyParameter(9, 3, 0));
                    break;

                case 1:
                    destinationValue.Add(new ArrayCopyParameter(6, 6, 0));
                    break;

                case 2:
                    destinationValue.Add(new ArrayCopyParameter(3, 9, 0));
                    break;

                case 3:
                    destinationValue.Add(new ArrayCopyParameter(0, 12, 0));
                    break;

                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Same growth for short outputs, taking the source length as (count-1)*3 bytes; each case
        /// copies the last offset bytes of that length to destination 0. Example: count 3 gives 6,
        /// so index 0 copies bytes 3 to 5 and index 1 bytes 0 to 5. Indices 2 and 3 share the
        /// 9-byte case.
        /// </summary>
        private void RetrieveArrayCopyParameter4FistRunLess4(int outputLedIndex, int outputLedCount, ref List<ArrayCopyParameter> destinationValue)
        {
            int desLength = 12;
            int offset = 0;
            int srcIndex = 0;

            if (destinationValue == null)
            {
                return;
            }
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            // An outputLedCount of 1 uses the same 3-byte trail as a count of 2.
            desLength = (Math.Max(outputLedCount, 2) - 1) * 3;
            switch (outputLedIndex)
            {
                case 0:
                    offset = 3;

                    srcIndex = desLength - offset;
                    destinationValue.Add(new ArrayCopyParameter(srcIndex, offset, 0));
                    break;

                case 1:
                    offset = 6;

                    srcIndex = desLength - offset;
                    destinationValue.Add(new ArrayCopyParameter(srcIndex, offset, 0));
                    break;

                case 2:
                    offset = 9;

                    srcIndex = desLength - offset;
                    destinationValue.Add(new ArrayCopyParameter(srcIndex, offset, 0));
                    break;

                case 3:
                    offset = 9;

                    srcIndex = desLength - offset;
                    destinationValue.Add(new ArrayCopyParameter(srcIndex, offset, 0));
                    break;

                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// After the first pass, a head at a low index also leaves the rest of the trail at the end
        /// of the strip, so these tables emit up to two pieces; selection by count matches the
        /// first-run dispatcher.
        /// </summary>
        private void RetrieveArrayCopyParameter4AfterFistRun(int outputLedIndex, int outputLedCount, ref List<ArrayCopyParameter> destinationValue)
        {
            if (destinationValue == null)
            {
                return;
            }
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (outputLedCount > 4)
            {
                RetrieveArrayCopyParameter4AfterFistRunGreat4(outputLedIndex, outputLedCount, ref destinationValue);
            }
            else
            {
                RetrieveArrayCopyParameter4AfterFistRunLess4(outputLedIndex, outputLedCount, ref destinationValue);
            }
        }

        /// <summary>
        /// Each case copies the head part of the trail to destination 0. The remaining dimmer bytes
        /// go from source 0 to the byte offset ToOutputIndexEx gives for a position counted back
        /// from IndexLast. The two pieces total 12 bytes. Example: index 1 copies bytes 6 to 11 to
        /// offset 0 and bytes 0 to 5 to the offset of IndexLast-1. Index 3 fits whole, so it needs
        /// one piece.
        /// </summary>
        private void RetrieveArrayCopyParameter4AfterFistRunGreat4(int outputLedIndex, int outputLedCount, ref List<ArrayCopyParameter> destinationValue)
        {
            int temp4Index = 0;
            int offsetIndex = 0;

            if (destinationValue == null)
            {
                return;
            }
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            // The dispatcher routes only counts above 4 here, so this return is not reached from
            // it.
            if (outputLedCount < 4)
            {
                return;
            }

            switch (outputLedIndex)
            {
                case 0:
                    destinationValue.Add(new ArrayCopyParameter(9, 3, 0));

                    temp4Index = OutputConfig.IndexLast - 2;
                    offsetIndex = OutputConfig.ToOutputIndexEx(temp4Index);
                    destinationValue.Add(new ArrayCopyParameter(0, 9, offsetIndex));
                    break;

                case 1:
                    destinationValue.Add(new ArrayCopyParameter(6, 6, 0));

                    temp4Index = OutputConfig.IndexLast - 1;
                    offsetIndex = OutputConfig.ToOutputIndexEx(temp4Index);
                    destinationValue.Add(new ArrayCopyParameter(0, 6, offsetIndex));
                    break;

                case 2:
                    destinationValue.Add(new ArrayCopyParameter(3, 9, 0));

                    temp4Index = OutputConfig.IndexLast - 0;
                    offsetIndex = OutputConfig.ToOutputIndexEx(temp4Index);
                    destinationValue.Add(new ArrayCopyParameter(0, 3, offsetIndex));
                    break;

                case 3:
                    destinationValue.Add(new ArrayCopyParameter(0, 12, 0));
                    break;

                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Only a count of 4 reaches the switch, since the dispatcher sends counts up to 4 and
        /// smaller ones return empty. The head piece comes from a 9-byte length as in the first-run
        /// table, and the tail pieces use the IndexLast offsets of the four-step table. Example:
        /// index 0 copies bytes 6 to 8 to offset 0, plus bytes 0 to 8 at IndexLast-2.
        /// </summary>
        private void RetrieveArrayCopyParameter4AfterFistRunLess4(int outputLedIndex, int outputLedCount, ref List<ArrayCopyParameter> destinationValue)
        {
            int tempDesLength = 0;
            int iOffset = 0;
            int srcIndex = 0;
            int temp4Index = 0;
            int offsetIndex = 0;

            if (destinationValue == null)
            {
                return;
            }
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (outputLedCount < 4)
            {
                return;
            }

            tempDesLength = (outputLedCount - 1) * 3;
            switch (outputLedIndex)
            {
                case 0:
                    iOffset = 3;
                    
                    srcIndex = tempDesLength - iOffset;
                    destinationValue.Add(new ArrayCopyParameter(srcIndex, iOffset, 0));

                    temp4Index = OutputConfig.IndexLast - 2;
                    offsetIndex = OutputConfig.ToOutputIndexEx(temp4Index);
                    destinationValue.Add(new ArrayCopyParameter(0, 9, offsetIndex));
                    break;

                case 1:
                    iOffset = 6;

                    srcIndex = tempDesLength - iOffset;
                    destinationValue.Add(new ArrayCopyParameter(srcIndex, iOffset, 0));

                    temp4Index = OutputConfig.IndexLast - 1;
                    offsetIndex = OutputConfig.ToOutputIndexEx(temp4Index);
                    destinationValue.Add(new ArrayCopyParameter(0, 6, offsetIndex));
                    break;

                case 2:
                    iOffset = 9;

                    srcIndex = tempDesLength - iOffset;
                    destinationValue.Add(new ArrayCopyParameter(srcIndex, iOffset, 0));

                    temp4Index = OutputConfig.IndexLast - 0;
                    offsetIndex = OutputConfig.ToOutputIndexEx(temp4Index);
                    destinationValue.Add(new ArrayCopyParameter(0, 3, offsetIndex));
                    break;

                case 3:
                    iOffset = 9;

                    srcIndex = tempDesLength - iOffset;
                    destinationValue.Add(new ArrayCopyParameter(srcIndex, iOffset, 0));
                    break;

                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns a copy of currentColorArray. Each position from targetLedIndex back through one
        /// LED amount that has an expected color gets that color, faded by its distance from the
        /// head. colorContainerIndex counts steps back, including positions without a color, and
        /// picks both the fade level and the 3-byte slot. Example with an LED amount of 4 and
        /// target 5: positions 5, 4, 3, 2 map to slots starting at len-3, len-6, len-9, len-12.
        /// </summary>
        private byte[] GetfExpectColorArrayByIndexEx(int targetLedIndex, LedGroupInfo targetLedGroupInfo, byte[] currentColorArray)
        {
            byte[] aDestinationColorArray = null;
            int indexOfGroup = 0;
            byte[] sourceColorArray = null;
            myColorObj_v2 sourceColorObj = null;
            byte[] tempCopyArray = null;
            int startOfForLoop = 0;
            int endOfForLoop = 0;
            int forLoopBeginOffset = 0;
            int colorContainerIndex = 0;
            
            aDestinationColorArray = new byte[currentColorArray.Length];
            for (int i = 0; i < currentColorArray.Length; i++)
            {
                aDestinationColorArray[i] = currentColorArray[i];
            }

            LogicalToForLoop(targetLedIndex, currentColorArray.Length, out forLoopBeginOffset);
            for (int j = targetLedIndex; j >= forLoopBeginOffset; j--)
            {
                indexOfGroup = IndexOfExpectColor(j, GroupInfo);
                if (indexOfGroup != -1)
                {
                    sourceColorArray = GetfExpectColorArrayByIndex(indexOfGroup, GroupInfo);
                    if (sourceColorArray != null)
                    {
                        sourceColorObj = ToColorObject(sourceColorArray, targetLedGroupInfo.iBriLv);
                        tempCopyArray = ToColorArray(colorContainerIndex, sourceColorObj);

                        RelativeToForLoop(colorContainerIndex, currentColorArray.Length, out startOfForLoop, out endOfForLoop);
                        for (int a = startOfForLoop, b = 0; a < endOfForLoop; a++, b++)
                        {
                            aDestinationColorArray[a] = tempCopyArray[b];
                        }
                    }
                }
                colorContainerIndex++;
            }

            return aDestinationColorArray;
        }

        /// <summary>
        /// Overlays a single position: returns null when there is no group info, no expected
        /// colors, no current bytes, or no expected color for targetLedIndex. Otherwise it returns
        /// a copy with that color written at the slot and fade step for targetLedIndex modulo the
        /// LED amount; the step is 0 for non-positive indices.
        /// </summary>
        private byte[] GetfExpectColorArrayByIndex(int targetLedIndex, LedGroupInfo targetLedGroupInfo, byte[] currentColorArray)
        {
            byte[] aDestinationColorArray = null;
            int indexOfGroup = 0;
            byte[] sourceColorArray = null;
            int ledAmount = 0;
            int ledIndexOfGroup = 0;
            myColorObj_v2 sourceColorObj = null;
            byte[] tempCopyArray = null;
            int startOfForLoop = 0;
            int endOfForLoop = 0;

            if (targetLedGroupInfo == null)
            {
                return null;
            }
            if (targetLedGroupInfo.lstExpColor == null || targetLedGroupInfo.lstExpColor.Count == 0)
            {
                return null;
            }
            if (currentColorArray == null || currentColorArray.Length == 0)
            {
                return null;
            }

            indexOfGroup = IndexOfExpectColor(targetLedIndex, GroupInfo);
            if (indexOfGroup == -1)
            {
                return null;
            }
            // This two-argument call resolves to a different overload, not a recursive call to
            // this method.
            sourceColorArray = GetfExpectColorArrayByIndex(indexOfGroup, GroupInfo);
            if (sourceColorArray == null)
            {
                return null;
            }

            aDestinationColorArray = new byte[currentColorArray.Length];
            for (int i = 0; i < currentColorArray.Length; i++)
            {
                aDestinationColorArray[i] = currentColorArray[i];
            }

            sourceColorObj = ToColorObject(sourceColorArray, targetLedGroupInfo.iBriLv);

            ColorComboSet.CalculateLedAmount(currentColorArray.Length, out ledAmount);
            ledIndexOfGroup = 0;
            if (targetLedIndex > 0)
            {
                ledIndexOfGroup = targetLedIndex % ledAmount;
            }
            tempCopyArray = ToColorArray(ledIndexOfGroup, sourceColorObj);

            RelativeToForLoop(targetLedIndex, currentColorArray.Length, out startOfForLoop, out endOfForLoop);
            for (int a = startOfForLoop, b = 0; a < endOfForLoop; a++, b++)
            {
                aDestinationColorArray[a] = tempCopyArray[b];
            }

            return aDestinationColorArray;
        }

        /// <summary>
        /// Paints expected colors for positions that wrapped to the end of the strip while the head
        /// is near the start. LogicalToForLoopTail gives the range and the fade step to start from;
        /// when both bounds are zero the unchanged copy is returned. Positions are walked back from
        /// the last output position, one step more each time. Example: LED amount 4, 10 outputs and
        /// head 0 give positions 9, 8, 7 steps 1, 2, 3.
        /// </summary>
        private byte[] GetTailExpectColorArrayByIndexEx(int targetLedIndex, LedGroupInfo targetLedGroupInfo, int targetLedAmount, byte[] currentColorArray)
        {
            byte[] aDestinationColorArray = null;
            int indexOfGroup = 0;
            byte[] sourceColorArray = null;
            myColorObj_v2 sourceColorObj = null;
            byte[] tempCopyArray = null;
            int startOfForLoop = 0;
            int endOfForLoop = 0;
            int forLoopBeginOffset = 0;
            int forLoopEndOffset = 0;
            int relativeLedIndexValue = 0;
            int colorContainerIndex = 0;

            aDestinationColorArray = new byte[currentColorArray.Length];
            for (int i = 0; i < currentColorArray.Length; i++)
            {
                aDestinationColorArray[i] = currentColorArray[i];
            }

            LogicalToForLoopTail(targetLedIndex, currentColorArray.Length, targetLedAmount, out forLoopBeginOffset, out forLoopEndOffset, out relativeLedIndexValue);
            if (forLoopBeginOffset == 0 && forLoopBeginOffset == forLoopEndOffset)
            {
                return aDestinationColorArray;
            }

            colorContainerIndex = relativeLedIndexValue;
            for (int j = forLoopEndOffset; j >= forLoopBeginOffset; j--)
            {
                if (j != targetLedIndex)
                {
                    indexOfGroup = IndexOfExpectColor(j, GroupInfo);
                    if (indexOfGroup != -1)
                    {
                        sourceColorArray = GetfExpectColorArrayByIndex(indexOfGroup, GroupInfo);
                        if (sourceColorArray != null)
                        {
                            sourceColorObj = ToColorObject(sourceColorArray, targetLedGroupInfo.iBriLv);
                            tempCopyArray = ToColorArray(colorContainerIndex, sourceColorObj);

                            RelativeToForLoop(colorContainerIndex, currentColorArray.Length, out startOfForLoop, out endOfForLoop);
                            for (int a = startOfForLoop, b = 0; a < endOfForLoop; a++, b++)
                            {
                                aDestinationColorArray[a] = tempCopyArray[b];
                            }
                        }
                    }
                }
                colorContainerIndex++;
            }

            return aDestinationColorArray;
        }

        /// <summary>
        /// Builds a color from calibration-ordered bytes and pairs it with the given brightness
        /// level; a null or empty buffer yields null.
        /// </summary>
        private myColorObj_v2 ToColorObject(byte[] sourceColorBuffer, int sourceLedBrightnessLevel)
        {
            myColorObj_v2 destinationColorObject = null;

            if (sourceColorBuffer == null || sourceColorBuffer.Length == 0)
            {
                return destinationColorObject;
            }

            destinationColorObject = new myColorObj_v2(Color.FromArgb(sourceColorBuffer[Calibration.R], sourceColorBuffer[Calibration.G], sourceColorBuffer[Calibration.B]), sourceLedBrightnessLevel, Calibration);

            return destinationColorObject;
        }

        /// <summary>
        /// First applies the object's own brightness, then applies a fixed level for the fade step:
        /// level 4 at step 0 down to level 1 at step 3, while any other step returns the
        /// once-applied bytes. The 3-byte array allocated first is always replaced by a
        /// GetApplyBriLvArray result.
        /// </summary>
        private byte[] ToColorArray(int ledIndexOfGroup, myColorObj_v2 sourceColorObject)
        {
            byte[] destinationColorArray = null;
            byte[] tempColorArray = null;
            Color tempColor;

            if (sourceColorObject == null)
            {
                return destinationColorArray;
            }

            destinationColorArray = new byte[3];

            // 使用亮度值計算顏色
            tempColorArray = sourceColorObject.GetApplyBriLvArray();
            tempColor = Color.FromArgb(tempColorArray[Calibration.R], tempColorArray[Calibration.G], tempColorArray[Calibration.B]);
            switch (ledIndexOfGroup)
            {
                case 0:
                    {
                        myColorObj_v2 temp4Color = new myColorObj_v2(tempColor, 4, Calibration);
                        destinationColorArray = temp4Color.GetApplyBriLvArray();
                        break;
                    }
                case 1:
                    {
                        myColorObj_v2 temp4Color = new myColorObj_v2(tempColor, 3, Calibration);
                        destinationColorArray = temp4Color.GetApplyBriLvArray();
                        break;
                    }
                case 2:
                    {
                        myColorObj_v2 temp4Color = new myColorObj_v2(tempColor, 2, Calibration);
                        destinationColorArray = temp4Color.GetApplyBriLvArray();
                        break;
                    }
                case 3:
                    {
                        myColorObj_v2 temp4Color = new myColorObj_v2(tempColor, 1, Calibration);
                        destinationColorArray = temp4Color.GetApplyBriLvArray();
                        break;
                    }
                default:
                    {
                        destinationColorArray = sourceColorObject.GetApplyBriLvArray();
                        break;
                    }
            }

            return destinationColorArray;
        }

        /// <summary>
        /// Maps a step index to the byte range of its 3-byte slot, counted back from the buffer
        /// end. Step 0 is the last slot; step k, taken modulo the LED amount, is k slots earlier.
        /// Example: 12 bytes, LED amount 4, index 5 gives remainder 1 and the range 6 to 9, end
        /// exclusive. A negative index lands on the last slot, and a zero length or amount gives 0
        /// and 0.
        /// </summary>
        private void RelativeToForLoop(int ledIndex, int ledBufferLebgth, out int forLoopBeginOffset, out int forLoopEndOffset)
        {
            int iMaxLedCount = 0;
            int relativeLedIndexValue = 0;
            int ledLogicIndex = 1;

            forLoopBeginOffset = 0;
            forLoopEndOffset = 0;

            if (ledBufferLebgth == 0)
            {
                return;
            }

            ColorComboSet.CalculateLedAmount(ledBufferLebgth, out iMaxLedCount);
            if (iMaxLedCount == 0)
            {
                return;
            }
            relativeLedIndexValue = ledIndex % iMaxLedCount;
            if (relativeLedIndexValue > 0)
            {
                ledLogicIndex = relativeLedIndexValue + 1;
            }
            forLoopBeginOffset = (ledBufferLebgth - (ledLogicIndex * 3));
            forLoopEndOffset = forLoopBeginOffset + 3;
        }

        /// <summary>
        /// Gives the lowest logical position still covered by a trail whose head is at ledIndex,
        /// one LED amount of positions ending at the head, clamped at 0. Example: amount 4 and head
        /// 5 give 2; head 2 gives 0.
        /// </summary>
        private void LogicalToForLoop(int ledIndex, int ledBufferLebgth, out int forLoopBeginOffset)
        {
            int iMaxLedCount = 0;

            forLoopBeginOffset = 0;

            if (ledBufferLebgth == 0)
            {
                return;
            }

            ColorComboSet.CalculateLedAmount(ledBufferLebgth, out iMaxLedCount);
            if (iMaxLedCount == 0)
            {
                return;
            }

            if (ledIndex >= iMaxLedCount)
            {
                forLoopBeginOffset = (ledIndex - iMaxLedCount) + 1;
            }
        }

        /// <summary>
        /// Returns all zeros unless there are more outputs than the LED amount and the head is
        /// below amount-1, so part of the trail wraps. The range ends at the last output position
        /// and its fade step starts at ledIndex+1. Example: amount 4, 10 outputs, head 1 give end
        /// 9, step 2 and begin (9-3)+2 = 8. When fewer than amount positions remain after
        /// ledIndex+1, begin is one before end.
        /// </summary>
        private void LogicalToForLoopTail(int ledIndex, int ledBufferLebgth, int ledOutputAmount, out int forLoopBeginOffset, out int forLoopEndOffset, out int relativeLedIndex)
        {
            int iMaxLedCount = 0;
            int temp4LedCount = 0;
            int temp4Index = 0;

            forLoopBeginOffset = 0;
            forLoopEndOffset = 0;
            relativeLedIndex = 0;

            if (ledBufferLebgth == 0)
            {
                return;
            }

            ColorComboSet.CalculateLedAmount(ledBufferLebgth, out iMaxLedCount);
            if (iMaxLedCount == 0 || (ledOutputAmount <= iMaxLedCount))
            {
                return;
            }

            temp4LedCount = iMaxLedCount - 1;
            if (ledIndex >= temp4LedCount)
            {
                return;
            }

            temp4Index = ledIndex + 1;
            forLoopEndOffset = ledOutputAmount - 1;
            relativeLedIndex = temp4Index;
            if ((ledOutputAmount - temp4Index) >= iMaxLedCount)
            {
                forLoopBeginOffset = (forLoopEndOffset - temp4LedCount) + temp4Index;
            } else
            {
                forLoopBeginOffset = forLoopEndOffset - 1;
            }
        }
    }
}
