using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using RgbCommon;

namespace RgbMotherboard.IT8297_5702
{
    #region Source For Series Effects

    /// <summary>
    /// Declare the parameter for array copy method.
    /// Defualt contructor set the destination index to 0.
    /// </summary>
    internal class ArrayCopyParameter
    {
        /// <summary>
        /// Defualt constructor for ArrayCopyParameter.
        /// </summary>
        public ArrayCopyParameter()
            : this(0, 0, 0) // Set the destination index to 0.
        {
        }

        public ArrayCopyParameter(int newSourceIndex, int newLength, int newDestinationIndex)
        {
            this.SourceIndex = newSourceIndex;
            this.Length = newLength;
            this.DestinationIndex = newDestinationIndex;
        }

        #region Properties

        public int SourceIndex { get; set; }
        public int Length { get; set; }
        public int DestinationIndex { get; set; }

        #endregion
    }

    /// <summary>
    /// Pre-define an array with number of color combinations for any series effects.
    /// By implement the 'Next' method, to move the current sire in the buffer.
    /// </summary>
    internal class ColorComboSet
    {
        public const int VAL_INVALID_INDEX = -1;
        public const int VAL_COLOR_LENGTH = 3;

        // Field.
        private int m_index;

        /// <summary>
        /// Default constructor.
        /// Initialize the variable directly.
        /// </summary>
        public ColorComboSet()
        {
            this.Buffer = new List<myColorObj_v2>();
            this.Index = VAL_INVALID_INDEX;
            this.IsArrayAll = false;
        }

        /// <summary>
        /// Calculate the total led amount.
        /// </summary>
        public static void CalculateLedAmount(int bufferLebgth, out int ledAmount)
        {
            ledAmount = 0;
            // Integer division drops a partial LED; 10 bytes gives 3 LEDs.
            if (bufferLebgth == 0)
            {
                return;
            }
            ledAmount = bufferLebgth / VAL_COLOR_LENGTH;
        }

        /// <summary>
        /// Calculate the total led amount.
        /// </summary>
        public static void CalculateLedAmountEx(byte[] sourceValue, out int destincationValue)
        {
            destincationValue = 0;
            if (sourceValue == null || sourceValue.Length == 0)
            {
                return;
            }
            destincationValue = sourceValue.Length / VAL_COLOR_LENGTH;
        }

        #region Property

        /// <summary>
        /// Gets or sets the buffer for LED color combination.
        /// </summary>
        public List<myColorObj_v2> Buffer { get; set; }

        /// <summary>
        /// Gets or sets the current index for the buffer.
        /// </summary>
        public int Index
        {
            get { return this.m_index; }
            set { this.m_index = value; }
        }

        /// <summary>
        /// Gets or sets a flag, to tell the effect to use all color in the buffer.
        /// </summary>
        public bool IsArrayAll { get; set; }

        #endregion

        #region Public Method

        public virtual byte[] GetArray()
        {
            byte[] result = null;

            // In single mode only the current entry's three bytes are returned; in all mode every
            // entry is packed back to back, three bytes per entry.
            if (!this.IsArrayAll)
            {
                result = this.GetArrayByIndex(this.Index);
            }
            else
            {
                result = this.GetArray4Aall();
            }

            return result;
        }

        /// <summary>
        /// Move the current pointer (index) of the buffer.
        /// </summary>
        public virtual void Next()
        {
            int bufferLength = 0;

            // Avoid exception.
            if (this.Buffer == null || this.Buffer.Count == 0)
            {
                return;
            }

            if (!this.IsArrayAll)
            {
                bufferLength = this.Buffer.Count;
                // Wraps to 0 after the last entry; in all mode the index is kept at 0 because
                // GetArray packs the whole buffer anyway.
                this.Index++;
                if (this.Index >= bufferLength)
                {
                    this.Index = 0;
                }
            }
            else
            {
                this.Index = 0;
            }
        }

        /// <summary>
        /// Move the current index of the buffer to preivious one.
        /// It will go to the last position (index) of the buffer when the current position (index) is the first one (0).
        /// </summary>
        public void Previous()
        {
            int bufferLength = 0;

            // Avoid exception.
            if (this.Buffer == null || this.Buffer.Count == 0)
            {
                return;
            }

            bufferLength = this.Buffer.Count;
            this.Index--; // Move to previous one (-1).

            // Set the position (index) to the last one.
            if (this.Index < 0)
            {
                this.Index = bufferLength - 1;
            }
        }

        #endregion

        #region Private Method

        private byte[] GetArrayByIndex(int newIndex)
        {
            byte[] result = null;
            int myIndex = 0;
            int bufferLength = 0;

            // Avoid exception.
            if (this.Buffer == null || this.Buffer.Count == 0)
            {
                return result;
            }

            // Avoid thrown exception.
            bufferLength = this.Buffer.Count;
            // An index beyond the end is clamped to the last entry rather than thrown on. A
            // negative index, such as VAL_INVALID_INDEX, is not clamped.
            if (newIndex >= bufferLength)
            {
                myIndex = bufferLength - 1;
            }
            else
            {
                myIndex = newIndex;
            }

            result = this.Buffer[myIndex].GetApplyBriLvArray();

            return result;
        }
        private byte[] GetArray4Aall()
        {
            byte[] result = null;
            byte[] mySourceArray = null;
            int destinationIndex = 0;

            // Avoid exception.
            if (this.Buffer == null || this.Buffer.Count == 0)
            {
                return result;
            }

            // Assumes each entry yields exactly VAL_COLOR_LENGTH bytes; a longer array from
            // GetApplyBriLvArray would overrun the packed result.
            result = new byte[this.Buffer.Count * ColorComboSet.VAL_COLOR_LENGTH];

            for (int i = 0; i < this.Buffer.Count; i++)
            {
                mySourceArray = this.Buffer[i].GetApplyBriLvArray();
                destinationIndex = 0;
                // Get the next index of the destination buffer.
                if (i > 0)
                {
                    destinationIndex = i * ColorComboSet.VAL_COLOR_LENGTH;
                }

                // Append the color to the destination array.
                for (int j = 0; j < mySourceArray.Length; j++)
                {
                    result[destinationIndex] = mySourceArray[j];
                    destinationIndex++;
                }
            }
            return result;
        }
 
        #endregion
    }

    /// <summary>
    /// Pre-definie a temporary config for num leds of LED strip using for color effects include: 
    /// 
    /// Starry Night.
    /// </summary>
    internal class ColorTempComboSet
    {
        public const int VAL_INVALID_INDEX = -1;
        public const int VAL_COLOR_LENGTH = 3;

        // Protected Field.
        protected int m_bufferLength;
        protected int m_ledPerOutput;

        /// <summary>
        /// Default constructor will initialize the variables directly.
        /// </summary>
        public ColorTempComboSet()
        {
            m_bufferLength = 0;
            this.Count = 0;
            this.Index = -1;
            this.IndexLast = -1;
            this.IsFirstRun = true;
            this.LedCount = 1;
        }

        #region Property

        /// <summary>
        /// Gets or sets the buffer length for output color array.
        /// </summary>
        public int BufferLength 
        {
            get
            {
                return this.m_bufferLength;
            }
            set
            {
                this.m_bufferLength = value;
                // A length below one LED leaves no LEDs and resets the index and first-run flag,
                // which makes ToOutputIndex return VAL_INVALID_INDEX until a valid length is set.
                if(this.m_bufferLength >= ColorTempComboSet.VAL_COLOR_LENGTH)
                {
                    // Any remainder after dividing by 3 is dropped; a 20-byte buffer gives Count 6
                    // and IndexLast 5.
                    this.Count = this.m_bufferLength / ColorTempComboSet.VAL_COLOR_LENGTH;
                    this.IndexLast = this.Count - 1;
                }
                else
                {
                    this.Count = 0;
                    this.Index = ColorTempComboSet.VAL_INVALID_INDEX;
                    this.IndexLast = ColorTempComboSet.VAL_INVALID_INDEX;
                    this.IsFirstRun = true;
                }
            }
        }

        /// <summary>
        /// Gets the number of led in the output color array.
        /// </summary>
        public int Count { get; protected set; }

        /// <summary>
        /// Gets or sets the current index of output color array.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets the last index of output color array.
        /// </summary>
        public int IndexLast { get; protected set; }

        /// <summary>
        /// Gets a flag on first runnning.
        /// </summary>
        public bool IsFirstRun { get; protected set; }

        public int LedCount
        {
            get
            {
                return this.m_ledPerOutput;
            }
            set 
            {
                this.m_ledPerOutput = value;
                // Zero or a negative value is stored as 1 so callers dividing or offsetting by LED
                // count never see 0.
                if(this.m_ledPerOutput <= 0)
                {
                    this.m_ledPerOutput = 1; // Set the default value to 1.
                }
            }
        }

        #endregion

        /// <summary>
        /// To check if the current index is the start index of the buffer.
        /// </summary>
        /// <returns>return true if the index is the start index of the buffer.</returns>
        public bool IsStartIndex()
        {
            bool result = false;

            // Avoid exception.
            if (this.Count == 0)
            {
                return result;
            }

            result = this.Index == 0;

            return result;
        }

        /// <summary>
        /// To check if the current index is the last index of the buffer.
        /// </summary>
        /// <returns>return true if the index is the last index of the buffer</returns>
        public bool IsLastIndex()
        {
            return this.Index == this.IndexLast;
        }


        /// <summary>
        /// Use the current index as temporary index to calculate the destination index of output color array.
        /// And will also moving to index once it calculate the destination index of output color array.
        /// </summary>
        /// <returns></returns>
        public virtual int ToOutputIndex()
        {
            int result = VAL_INVALID_INDEX;
            int theCurrentIndex = 0;

            // Avoid exception.
            if (this.Index == VAL_INVALID_INDEX)
            {
                return result;
            }
            if (this.Count == 0)
            {
                return result;
            }

            // Post-increment: the offset is computed for the index before the step, then the index
            // wraps to 0 after the last LED and first-run ends. Index 4 gives byte offset 12.
            theCurrentIndex = this.Index++;
            result = this.ToOutputIndex(theCurrentIndex);

            if (result == VAL_INVALID_INDEX)
            {
                return result;
            }

            if (this.Index >= this.Count)
            {
                this.Index = 0;
                this.IsFirstRun = false;
            }

            return result;
        }

        /// <summary>
        /// Calculate the index fdr the output color array.
        /// It not moving the current index array.
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <returns></returns>
        public virtual int ToOutputIndex(int targetIndex)
        {
            int result = VAL_INVALID_INDEX;

            if (targetIndex == VAL_INVALID_INDEX)
            {
                return result;
            }
            if (this.Count == 0)
            {
                return result;
            }

            // Byte offset of an LED's first channel; LED 5 starts at byte 15.
            result = targetIndex * ColorTempComboSet.VAL_COLOR_LENGTH;

            return result;
        }

        /// <summary>
        /// Calculate the index fdr the output color array.
        /// It not moving the current index array.
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <returns></returns>
        public int ToOutputIndexEx(int targetIndex)
        {
            int result = VAL_INVALID_INDEX;

            if (targetIndex == VAL_INVALID_INDEX)
            {
                return result;
            }
            if (this.Count == 0)
            {
                return result;
            }

            result = targetIndex * ColorTempComboSet.VAL_COLOR_LENGTH;

            return result;
        }

    }

    /// <summary>
    /// Define the sub combo set for color rain using color combination.
    /// </summary>
    internal class ColorRainComboSet : ColorComboSet
    {
        public ColorRainComboSet()
        {
            this.Index = VAL_INVALID_INDEX;
        }

        #region Public Method

        /// <summary>
        /// Move the current position (index) of the buffer to next one.
        /// </summary>
        public override void Next()
        {
            int bufferLength = 0;

            // Avoid exception.
            if (this.Buffer == null || this.Buffer.Count == 0)
            {
                return;
            }

            bufferLength = this.Buffer.Count;

            this.Index++; // Move pointer to current position (index)
            if (this.Index >= bufferLength) // if the position (index) is greater or equal than buffer length.
            {
                this.Index = 0; // Set the position (index) to the beginning of the buffer.
            }
        }

        #endregion

        /// <summary>
        /// Move the current index of the buffer to preivious one.
        /// It will go to the last position (index) of the buffer when the current position (index) is the first one (0).
        /// </summary>
        public new void Previous()
        {
            int bufferLength = 0;

            // Avoid exception.
            if (this.Buffer == null || this.Buffer.Count == 0)
            {
                return;
            }

            bufferLength = this.Buffer.Count;
            this.Index--; // Move to previous one (-1).

            // Set the position (index) to the last one.
            if (this.Index < 0)
            {
                this.Index = bufferLength - 1;
            }
        }

    }

    internal class ColorRainTempComboSet : ColorTempComboSet
    {
        /// <summary>
        /// Use the current index as temporary index to calculate the destination index of output color array.
        /// And will also moving to index once it calculate the destination index of output color array.
        /// </summary>
        /// <returns></returns>
        public override int ToOutputIndex(int targetIndex)
        {
            int result = VAL_INVALID_INDEX;
            int theCurrentIndex = 0;
            int ledPerOutput = 0;

            // Avoid exception.
            if (targetIndex == VAL_INVALID_INDEX)
            {
                return result;
            }
            if (this.Count == 0)
            {
                return result;
            }

            theCurrentIndex = targetIndex;
            ledPerOutput = this.LedCount;

            // Gives the same offsets as the base class (index * 3); LedCount is read but does not
            // affect the result.
            if (theCurrentIndex == 0)
            {
                result = 0; // Set the destination to start index of buffer.
            }
            else
            {
                result = theCurrentIndex * ColorTempComboSet.VAL_COLOR_LENGTH;
            }

            return result;
        }
    }

    internal class ColorMeteorTempComboSet : ColorTempComboSet
    {
        /// <summary>
        /// Use the current index as temporary index to calculate the destination index of output color array.
        /// And will also moving to index once it calculate the destination index of output color array.
        /// </summary>
        /// <returns></returns>
        public override int ToOutputIndex()
        {
            int result = VAL_INVALID_INDEX;
            int theCurrentIndex = 0;
            int ledPerOutput = 0;

            // Avoid exception.
            if (this.Index == VAL_INVALID_INDEX)
            {
                return result;
            }
            if (this.Count == 0)
            {
                return result;
            }

            theCurrentIndex = this.Index++;
            ledPerOutput = this.LedCount;
            
            if(ledPerOutput == 0)
            {
                ledPerOutput = 1;
            }

            // The first four positions all map to offset 0, and later ones are pulled back by
            // LedCount - 1 LEDs; with LedCount 3 and index 7 the offset is (7 - 2) * 3 = 15.
            if (theCurrentIndex >= 0 && theCurrentIndex <= 3)
            {
                result = 0; // Set the destination to start index of buffer.
            }
            else
            {
                // Calculate the origin index of output to destination index.
                result = (theCurrentIndex - (ledPerOutput-1)) * ColorTempComboSet.VAL_COLOR_LENGTH;
            }

            if (this.Index >= this.Count)
            {
                this.Index = 0;
                this.IsFirstRun = false;
            }

            return result;
        }
    }

    internal abstract class ColorEffectDataBase
    {
        // Member Field.
        protected LedGroupInfo m_groupInfo;
        protected ColorComboSet m_colorConfigs;
        protected RGBCalibration m_rgbCalibrateConfig;

        // For section table (Sec-->SN).
        protected List<int> m_sectionNumberTable;

        /// <summary>
        /// Initialize the derived objects publicly.
        /// </summary>
        /// <param name="newRGBCalibration"></param>
        /// <param name="newOutputBufferLength"></param>
        /// <param name="newLedGroupInfo"></param>
        public abstract void Initialize(RGBCalibration newRGBCalibration, int newOutputBufferLength, LedGroupInfo newLedGroupInfo);

        #region Abstract Method For Series Color Sync.

        /// <summary>
        /// Copy the led color bytes into destination array base on desxtination array length.
        /// Next method in this method once this method is finished.
        /// </summary>
        /// <param name="destinationArray"></param>
        public abstract void ArrayCopy(Array destinationArray);

        #endregion

        /// <summary>
        /// Replacement for cloning the shared data class.
        /// </summary>
        /// <param name="sourceInfo"></param>
        /// <param name="destinationInfo"></param>
        public static void CloneTo(LedGroupInfo sourceInfo, out LedGroupInfo destinationInfo)
        {
            destinationInfo = null;
            if (sourceInfo == null)
            {
                return;
            }

            // Builds a new group object and copies the scalar fields, then fills fresh section and
            // expect-colour lists, so edits to the source lists later do not reach this copy.
            destinationInfo = new LedGroupInfo()
            {
                iGroup = sourceInfo.iGroup,
                iLedMode = sourceInfo.iLedMode,
                iLedColor = sourceInfo.iLedColor,
                iSpLv = sourceInfo.iSpLv,
                iBriLv = sourceInfo.iBriLv
            };

            // For Section Info.
            if (destinationInfo.lstSectionInfo == null)
            {
                destinationInfo.lstSectionInfo = new List<SectionInfo>();
            }
            List<SectionInfo> mySectionInfo = destinationInfo.lstSectionInfo;
            ColorEffectDataBase.CloneTo(sourceInfo.lstSectionInfo, ref mySectionInfo);

            // For Expect Color.
            if (destinationInfo.lstExpColor == null)
            {
                destinationInfo.lstExpColor = new List<ExpectColor>();
            }
            List<ExpectColor> myExpectColors = destinationInfo.lstExpColor;
            ColorEffectDataBase.CloneTo(sourceInfo.lstExpColor, ref myExpectColors);
        }

        /// <summary>
        /// Replacement for cloning the shared data class.
        /// </summary>
        /// <param name="sourceInfo"></param>
        /// <param name="destinationInfo"></param>
        public static void CloneTo(List<SectionInfo> sourceInfo, ref List<SectionInfo> destinationInfo)
        {
            if (destinationInfo == null)
            {
                return;
            }
            // The destination list is always emptied first, even when the source is null or empty,
            // so the result holds exactly the source entries.
            if (destinationInfo.Count > 0)
            {
                destinationInfo.Clear();
            }

            if (sourceInfo == null || sourceInfo.Count == 0)
            {
                return;
            }

            foreach (SectionInfo element in sourceInfo)
            {
                SectionInfo myTmpElement = new SectionInfo()
                {
                    start_sn = element.start_sn,
                    length = element.length
                };
                destinationInfo.Add(myTmpElement);
            }
        }

        /// <summary>
        /// Replacement for cloning the shared data class.
        /// </summary>
        /// <param name="sourceInfo"></param>
        /// <param name="destinationInfo"></param>
        public static void CloneTo(List<ExpectColor> sourceInfo, ref List<ExpectColor> destinationInfo)
        {
            if (destinationInfo == null)
            {
                return;
            }
            if (destinationInfo.Count > 0)
            {
                destinationInfo.Clear();
            }

            if (sourceInfo == null || sourceInfo.Count == 0)
            {
                return;
            }

            foreach (ExpectColor element in sourceInfo)
            {
                ExpectColor myExpector = new ExpectColor();
                myExpector.iColor = element.iColor;

                // Allocate if needed.
                if (myExpector.lstSN == null)
                {
                    myExpector.lstSN = new List<int>();
                }
                // Serial numbers are copied one by one into a new list; a null lstSN on a source
                // element throws here.
                foreach (int mSN in element.lstSN)
                {
                    myExpector.lstSN.Add(mSN);
                }

                destinationInfo.Add(myExpector);
            }
        }

        public static byte[] Shift(byte[] array, int k) //right shift k positions
        {
            byte[] destination = new byte[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                // Rotates right with wrap-around: with length 5 and k 2, byte 4 moves to index 1.
                // k must be non-negative or the modulo gives a negative index.
                destination[(i + k) % array.Length] = array[i];
            }
            return destination;
        }

        #region Property

        /// <summary>
        /// Gets a reference of group info data for syncing.
        /// </summary>
        public LedGroupInfo GroupInfo
        {
            get
            {
                return this.m_groupInfo;
            }

            private set
            {
                this.m_groupInfo = value;
            }
        }

        /// <summary>
        /// Gets a reference instalced by class ColorTempComboSet.
        /// For output color temp data.
        /// </summary>
        public ColorTempComboSet OutputConfig { get; set; }

        /// <summary>
        /// Gets the reference of inital colors.
        /// </summary>
        public ColorComboSet ColorConfig 
        {
            get
            {
                return this.m_colorConfigs;
            }
            private set 
            {
                this.m_colorConfigs = value;
            }
        }

        /// <summary>
        /// Gets the reference of inital RGB calibration value.
        /// </summary>
        public RGBCalibration Calibration 
        {
            get
            {
                return this.m_rgbCalibrateConfig;
            }
        }

        public List<int> SectionNumberTable { get { return this.m_sectionNumberTable;} }

        #endregion

        protected void ToSectionNumberTable(LedGroupInfo sourceLedGroupInfo, ref List<int> destinationTable)
        {
            int myNextSecNum = 0;

            // avoid exception.
            if (destinationTable == null)
            {
                return;
            }
            if (destinationTable.Count > 0)
            {
                destinationTable.Clear();
            }

            if (sourceLedGroupInfo == null)
            {
                return;
            }

            if (sourceLedGroupInfo.lstSectionInfo == null || sourceLedGroupInfo.lstSectionInfo.Count == 0)
            {
                return;
            }

            // Expands each section into every serial number from start_sn to start_sn + length -
            // 1, then sorts, so a logical index maps to the n-th smallest physical number.
            // Overlapping sections add duplicates.
            foreach (SectionInfo element in sourceLedGroupInfo.lstSectionInfo)
            {
                myNextSecNum = element.start_sn + element.length;
                for (int secNum = element.start_sn; secNum < myNextSecNum; secNum++)
                {
                    destinationTable.Add(secNum);
                }
            }
            destinationTable.Sort();
        }

        /// <summary>
        /// Map logical section number to physical section number.
        /// </summary>
        /// <param name="newLogicalSectionNumber"></param>
        /// <returns></returns>
        protected int Logical2PhysicalSectionNumber(int newLogicalSectionNumber)
        {
            int result = ColorTempComboSet.VAL_INVALID_INDEX;

            // Avoid exception.
            if (newLogicalSectionNumber < 0)
            {
                return result;
            }

            if (this.m_sectionNumberTable == null || this.m_sectionNumberTable.Count == 0)
            {
                return result;
            }

            // Logical indices past the expanded table return VAL_INVALID_INDEX so LEDs outside the
            // configured sections get no custom colour.
            if(newLogicalSectionNumber >= this.m_sectionNumberTable.Count)
            {
                return result;
            }

            result = this.m_sectionNumberTable[newLogicalSectionNumber];

            return result;
        }


        protected int IndexOfExpectColor(int targetLedIndex, LedGroupInfo targetLedGroupInfo)
        {
            int result = ColorTempComboSet.VAL_INVALID_INDEX;
            int ExpectColorMaxIndex = 0;
            int phyLedIdx = 0;

            // avoid exception.
            if (targetLedGroupInfo == null)
            {
                return result;
            }
            if (targetLedGroupInfo.lstExpColor == null || targetLedGroupInfo.lstExpColor.Count == 0)
            {
                return result;
            }

            ExpectColorMaxIndex = targetLedGroupInfo.lstExpColor.Count;
            phyLedIdx = Logical2PhysicalSectionNumber(targetLedIndex);

            if (phyLedIdx < 0)
            {
                return result;
            }

            // The first expect-colour entry whose serial list contains the physical number wins
            // when entries overlap.
            for (int idx = 0; idx < ExpectColorMaxIndex; idx++)
            {
                if (targetLedGroupInfo.lstExpColor[idx].lstSN.Exists(x => x == phyLedIdx))
                {
                    result = idx;
                    break;
                }
            }

            return result;
        }
        protected byte[] GetfExpectColorArrayByIndex(int targetExpectColorIndex, LedGroupInfo targetLedGroupInfo)
        {
            myColorObj_v2 bufferColor = null;

            if (targetLedGroupInfo == null)
            {
                return null;
            }
            if (targetLedGroupInfo.lstExpColor == null || targetLedGroupInfo.lstExpColor.Count == 0)
            {
                return null;
            }
            if (targetExpectColorIndex >= targetLedGroupInfo.lstExpColor.Count)
            {
                return null;
            }

            // Custom colours go through the same brightness and calibration as the base colour, so
            // both look consistent on the strip.
            bufferColor = new myColorObj_v2(
                Color.FromArgb(targetLedGroupInfo.lstExpColor[targetExpectColorIndex].iColor),
                targetLedGroupInfo.iBriLv,
                this.Calibration);

            return bufferColor.GetApplyBriLvArray();
        }
    }

    /// <summary>
    /// The implement for Starry Night color effect class.
    /// </summary>
    internal class StarSlideData : ColorEffectDataBase
    {
        /// <summary>
        /// Constructor. 
        /// The owner (caller) should nevere to pass an incorrect parameters.
        /// </summary>
        /// <param name="newRGBCalibration"></param>
        /// <param name="newOutputBufferLength"></param>
        public StarSlideData(RGBCalibration newRGBCalibration, int newOutputBufferLength,LedGroupInfo newLedGroupInfo)
        {
            this.OutputConfig = new ColorTempComboSet();
            this.OutputConfig.BufferLength = newOutputBufferLength;

            // init buffer for base color
            this.m_colorConfigs = new ColorComboSet();
            
            // Replace module.
            ColorEffectDataBase.CloneTo(newLedGroupInfo, out this.m_groupInfo);

            this.m_sectionNumberTable = new List<int>();
            this.ToSectionNumberTable(this.m_groupInfo, ref this.m_sectionNumberTable);


            // Replace module.
            this.m_rgbCalibrateConfig = new RGBCalibration()
            {
                R = newRGBCalibration.R,
                G = newRGBCalibration.G,
                B = newRGBCalibration.B
            };

            this.InitializeVariables(newRGBCalibration, newOutputBufferLength, newLedGroupInfo, ref this.m_colorConfigs);
            // There is always one base colour, so LedCount is 1 here.
            this.OutputConfig.LedCount = this.m_colorConfigs.Buffer.Count; // Specially for 1 on 2.
        }

        public override void Initialize(RGBCalibration newRGBCalibration, int newOutputBufferLength, LedGroupInfo newLedGroupInfo)
        {
            if (this.OutputConfig == null)
            {
                this.OutputConfig = new ColorTempComboSet();
            }
            this.OutputConfig.BufferLength = newOutputBufferLength;

            if (this.m_colorConfigs == null)
            {
                // The rain combo set differs from the base only in its Next and Previous
                // behaviour; the constructor uses ColorComboSet.
                this.m_colorConfigs = new ColorRainComboSet();
            }

            if (this.m_groupInfo != null)
            {
                // Clears and drops the old copy before cloning the new group info. Because a null
                // m_groupInfo is skipped, Initialize also works after a clone that produced null.
                if (this.m_groupInfo.lstSectionInfo.Count > 0)
                {
                    this.m_groupInfo.lstSectionInfo.Clear();
                }
                if (this.m_groupInfo.lstExpColor.Count > 0)
                {
                    this.m_groupInfo.lstExpColor.Clear();
                }
                this.m_groupInfo = null;
            }
            ColorEffectDataBase.CloneTo(newLedGroupInfo, out this.m_groupInfo);

            if(this.m_sectionNumberTable == null)
            {
                this.m_sectionNumberTable = new List<int>();
            }
            this.ToSectionNumberTable(this.m_groupInfo, ref this.m_sectionNumberTable);

            this.m_rgbCalibrateConfig = new RGBCalibration()
            {
                R = newRGBCalibration.R,
                G = newRGBCalibration.G,
                B = newRGBCalibration.B
            };

            this.InitializeVariables(newRGBCalibration, newOutputBufferLength, newLedGroupInfo, ref this.m_colorConfigs);
            this.OutputConfig.LedCount = this.m_colorConfigs.Buffer.Count; // Specially for 1 on 2.
        }

        /// <summary>
        /// Copy the led color bytes into destination array base on desxtination array length.
        /// Next method in this method once this method is finished.
        /// </summary>
        /// <param name="destinationArray"></param>
        public override void ArrayCopy(Array destinationArray)
        {
            int arrayLenght = 0;
            int targetIndex = 0;
            int sourceIndex = 0;
            int sourceLength = 0;
            int groupIndex = 0;
            byte[] outputArray = null;
            byte[] expectColorArray = null;

            // Avoid exception.
            if (destinationArray == null || destinationArray.Length == 0)
            {
                return;
            }

            // 1. Get the array length.
            arrayLenght = destinationArray.Length;
            // 2. Check if the output buffer of OutputConfig is same as the length of destination array.
            if (OutputConfig.BufferLength == 0 || OutputConfig.BufferLength != arrayLenght)
            {
                OutputConfig.BufferLength = arrayLenght;
                if (OutputConfig.Index >= OutputConfig.Count)
                {
                    OutputConfig.Index = 0;
                }
            }

            try
            {
                // 3. Check if location is initial.
                if (OutputConfig.Index == ColorTempComboSet.VAL_INVALID_INDEX)
                {
                    Array.Clear(destinationArray, 0, arrayLenght);
                    OutputConfig.Index = 0;
                }
                else
                {
                    // 5. Check if it is the start index.
                    if (OutputConfig.IsStartIndex())
                    {
                        ColorConfig.Next();
                    }

                    // 6. Get the byte array from base color configs.
                    expectColorArray = ColorConfig.GetArray();

                    // 7. Get the target index of output color for series external effect like color rain.
                    groupIndex = OutputConfig.Index; 
                    targetIndex = OutputConfig.ToOutputIndex(); // Moving the index of output config to next one.

                    // 8. Get the byte array if any expect color matches the current target index.
                    groupIndex = IndexOfExpectColor(groupIndex , GroupInfo);
                    if (groupIndex >= 0)
                    {
                        expectColorArray = GetfExpectColorArrayByIndex(groupIndex, GroupInfo);
                        if (expectColorArray == null)
                        {
                            expectColorArray = ColorConfig.GetArray();
                        }
                    }

                    // 9. Set to target index for outputting values.
                    sourceIndex = 0;
                    sourceLength = expectColorArray.Length;

                    // 10. Copy the color array to out put arraray on the current target index.
                    Array.Clear(destinationArray, 0, arrayLenght);
                    Array.Copy(expectColorArray, sourceIndex, destinationArray, targetIndex, sourceLength);
                }
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex768]: ArrayCopy(), " + ex.Message, false);
            }
        }

        #region Private Method

        private void InitializeVariables(RGBCalibration newRGBCalibration, int newOutputBufferLength, LedGroupInfo newLedGroupInfo, ref ColorComboSet pOutputColorConfigs)
        {
            Color tmpColor = Color.FromArgb(newLedGroupInfo.iLedColor);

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
            // The single base colour sits at index 0; Next keeps it there by wrapping.
            pOutputColorConfigs.Index = 0;
            pOutputColorConfigs.Buffer.Add(new myColorObj_v2(tmpColor, newLedGroupInfo.iBriLv, newRGBCalibration));
        }

        #endregion
    }

    #endregion
}
