/*
 * Turns fan-curve profiles into auto-stop settings, and merges imported fan-curve profiles with
 * the profiles currently shown. The auto-stop values come from the first point of the curve of the
 * profile's active mode. Lists are matched by fan title using a case-sensitive comparison.
 */
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MB.CPNT.EZTune.Fan
{
    internal class FanDataConverter
    {
        /// <summary>
        /// For Service Side
        /// </summary>
        /// <param name="sourceValue"></param>
        /// <param name="destinationValue"></param>
        public static void ToAutoFanStopConfig(List<SmartFanDataPointConfig> sourceValue, ref List<AutoFanStopConfig> destinationValue)
        {
            // Each source's position becomes the config's Index. Null entries are skipped without
            // shifting later indexes, and results are appended to destinationValue without
            // clearing it first.
            for (int i = 0; i < sourceValue.Count; ++i)
            {
                AutoFanStopConfig config = null;
                ToAutoFanStopConfig(i, sourceValue[i], out config);

                if (null != config)
                {
                    destinationValue.Add(config);
                }
            }
        }

        /// <summary>
        /// For Service Side
        /// </summary>
        /// <param name="sourceValue"></param>
        /// <param name="destinationValue"></param>
        public static void ToAutoFanStopConfig(int fanControlIndex, SmartFanDataPointConfig sourceValue, out AutoFanStopConfig destinationValue)
        {
            int mode = 0;
            int minimumValue = 0;

            destinationValue = null;

            if (null == sourceValue)
            {
                return;
            }

            destinationValue = new AutoFanStopConfig
            {
                Index = fanControlIndex,
                Title = sourceValue.Title,
                IsEnabled = false
            };

            // These defaults (disabled, minimum 0, debounce 3) stay in place when the active mode
            // cannot be found or its curve has no points.
            destinationValue.TemperatureInputConfig.Index = sourceValue.TemperatureInputSelection;
            destinationValue.TemperatureInputConfig.MinimumValue = 0;
            destinationValue.TemperatureInputConfig.DebounceValue = 3;

            mode = sourceValue.IndexOfModeSettings(sourceValue.Mode);
            if (mode < 0 || 0 == sourceValue.ModeSettings[mode].DataPoints.Count)
            {
                return;
            }

            minimumValue = (int)sourceValue.ModeSettings[mode].DataPoints[0].X; // minimumValue 應修正為整數, 因為 DataPoints[0].X 帶有小數點
            destinationValue.TemperatureInputConfig.MinimumValue = minimumValue;
            destinationValue.TemperatureInputConfig.DebounceValue = sourceValue.ModeSettings[mode].DeltaTemperature;
            // Example: a first point at X = 45.8 gives a minimum of 45 and enables auto-stop; X =
            // 0.9 truncates to 0 and leaves it disabled.
            destinationValue.IsEnabled = (minimumValue > 0) ? true : false;
        }

        /// <summary>
        /// Returns the position of the first config whose Title equals the target under a
        /// case-sensitive invariant-culture comparison, or -1 when none matches. A null target
        /// matches only a null title.
        /// </summary>
        public static int IndexOf(string targetFanTitle, List<SmartFanDataPointConfig> targetConfigs)
        {
            int ret = -1;

            for (int i = 0; i < targetConfigs.Count; ++i)
            {
                if (0 == string.Compare(targetFanTitle, targetConfigs[i].Title, StringComparison.InvariantCulture))
                {
                    ret = i;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Special operation of the ConfigFileUtility.
        /// 可以將來自 ExSmartFan 的共用 ComboBox 的設定值, 直接套用到本程式的設定值
        /// </summary>
        /// <param name="sourceUserControlConfigs"></param>
        /// <param name="sourceImportConfigs"></param>
        /// <param name="destinationConfigs"></param>
        public static void CopyTo4ImportFromFile(List<SmartFanDataPointConfig> sourceUserControlConfigs, List<SmartFanDataPointConfig> sourceImportConfigs, ref List<SmartFanDataPointConfig> destinationConfigs)
        {
            // Builds destinationConfigs with one clone per entry of the user-control list, in that
            // order. An entry takes the imported config with the same title when there is one,
            // keeping the user's temperature input selection; otherwise it takes the user's own
            // config. A non-null destination is emptied first, and it stays empty if either source
            // is null or empty.
            int configCount = 0;
            int selection = 0;
            int indexFound = 0;

            if (null == destinationConfigs)
            {
                return;
            }

            if (destinationConfigs.Count > 0)
            {
                destinationConfigs.Clear();
            }

            if (null == sourceUserControlConfigs || 0 == sourceUserControlConfigs.Count)
            {
                return;
            }

            if (null == sourceImportConfigs || 0 == sourceImportConfigs.Count)
            {
                return;
            }

            configCount = sourceUserControlConfigs.Count;

            for (int i = 0; i < configCount; ++i)
            {
                SmartFanDataPointConfig config = null;
                selection = 0;
                indexFound = -1;

                // Entries without a title skip the lookup and fall back to a copy of themselves.
                if (!string.IsNullOrEmpty(sourceUserControlConfigs[i].Title) && !string.IsNullOrEmpty(sourceUserControlConfigs[i].Title))
                {
                    indexFound = FanDataConverter.IndexOf(sourceUserControlConfigs[i].Title, sourceImportConfigs);
                }

                selection = sourceUserControlConfigs[i].TemperatureInputSelection;

                // Example: shown [CPU_FAN with input 2, SYS_FAN1] and imported [CPU_FAN with input
                // 0] give [imported CPU_FAN with input 2, copy of the shown SYS_FAN1].
                if (indexFound >= 0)
                {
                    config = (SmartFanDataPointConfig)sourceImportConfigs[indexFound].Clone();
                    if (config.TemperatureInputSelection != selection)
                    {
                        config.TemperatureInputSelection = selection;
                    }

                }
                else
                {
                    config = (SmartFanDataPointConfig)sourceUserControlConfigs[i].Clone();
                }
                destinationConfigs.Add(config);
            }
        }
    }
}
