/*
 * Keeps a cached list of fan auto-stop settings in step with a hardware management service and
 * writes user changes back to it. The constructor creates the management module and fills the
 * cache straight away, so the first read of Instance already calls the service. Reading goes
 * through RetrieveConfigureFromService, which rebuilds the module and retries when the service is
 * not ready or a remoting call fails. It swallows any remaining errors, leaving the cache empty or
 * unchanged. Write passes the user's list to BulkEnableAutoFanStop, which matches it to the cache
 * by fan title, updates the cache in place and sends it to the service; any exception is reported
 * as false.
 */
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Threading;

namespace MB.CPNT.EZTune.Fan
{
    internal class FanAutoStopWrapper
    {
        /// <summary>
        /// Eight sleeps of 500 ms make a fixed 4-second pause after the first write whenever a fan
        /// is being turned off. The same 500 ms is also the retry delay used while waiting for the
        /// service.
        /// </summary>
        private const int VAL_DISABLE_WAIT_COUNT = 8;
        private const int VAL_DISABLE_WAIT_AMOUT_OF_TIME_MS = 500;

        #region "Declaration"

        private static FanAutoStopWrapper m_instance = null;

        /// <summary>
        /// Can become null after a failed reconnect. IsSupported then reports false, and Write
        /// returns false without calling the service.
        /// </summary>
        private AutoFanStopManagementModule m_autoFanStopManager;
        /// <summary>
        /// The cache shared by Configures, Refresh and Write. Configures hands out this same list,
        /// so callers see the in-place updates made by Write.
        /// </summary>
        private List<AutoFanStopConfig> m_configures;

        public FanAutoStopWrapper()
        {
            m_autoFanStopManager = new AutoFanStopManagementModule();
            m_configures = new List<AutoFanStopConfig>();
            RetrieveConfigureFromService(ref m_configures);
        }

        /// <summary>
        /// Created lazily and reused. Because the constructor reads from the service, the first
        /// access can block through the retry waits.
        /// </summary>
        public static FanAutoStopWrapper Instance
        {
            get
            {
                if (null == m_instance)
                {
                    m_instance = new FanAutoStopWrapper();
                }

                return m_instance;
            }
        }

        public bool IsSupported
        {
            get
            {
                if (null == m_autoFanStopManager)
                {
                    return false;
                }

                return m_autoFanStopManager.IsSupported;
            }
        }

        public List<AutoFanStopConfig> Configures
        {
            get
            {
                return m_configures;
            }
        }

        #endregion

        #region "Public"

        /// <summary>
        /// Write the settings to the service.
        /// </summary>
        /// <param name="newConfigs"></param>
        /// <returns></returns>
        public bool Write(List<AutoFanStopConfig> newConfigs)
        {
            bool ret = false;

            if (!IsSupported)
            {
                return ret;
            }

            // Any exception becomes false, including the ArgumentException thrown for invalid
            // lists and the InvalidOperationException thrown for a rejected write. By then the
            // cache may already hold some of the new values.
            try
            {
                BulkEnableAutoFanStop(newConfigs, ref m_configures);

                ret = true;
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Update the settings from the service.
        /// </summary>
        public void Refresh()
        {
            if (null == m_configures)
            {
                m_configures = new List<AutoFanStopConfig>();
            }

            // Emptying the cache first means the old entries do not survive a read that fails.
            if (m_configures.Count > 0)
            {
                m_configures.Clear();
            }
            RetrieveConfigureFromService(ref m_configures);
        }

        #endregion

        #region "Internal"

        /// <summary>
        /// Treats the service as ready as soon as a fresh module can be created and its IsSupported
        /// read without throwing; the value read does not matter. Any exception counts as not ready
        /// and is retried after delayMs, with no sleep after the last attempt. With 5 attempts and
        /// 500 ms the longest wait is four sleeps, 2000 ms, plus the time of the calls. Each probe
        /// module is disposed by its using block.
        /// </summary>
        private bool WaitForAutoFanStopServiceReady(int maxRetries = 5, int delayMs = 500)
        {
            for (int attempt = 1; attempt <= maxRetries; attempt++)
            {
                try
                {
                    using (var testManager = new AutoFanStopManagementModule())
                    {
                        // 尝试访问服务属性来验证服务是否就绪
                        bool supported = testManager.IsSupported;
                        return true;
                    }
                }
                catch (RemotingException)
                {
                    if (attempt < maxRetries)
                    {
                        Thread.Sleep(delayMs);
                    }
                }
                catch (Exception)
                {
                    // 其他异常也重试
                    if (attempt < maxRetries)
                    {
                        Thread.Sleep(delayMs);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fills m_configures from the service, taking one of two recovery paths depending on
        /// IsEngineSupported. Failures do not reach the caller; they show up only as an empty or
        /// unchanged cache, or a null module.
        /// </summary>
        private void RetrieveConfigureFromService(ref List<AutoFanStopConfig> pCurrentConfigs)
        {
            if (null == m_autoFanStopManager)
            {
                return;
            }

            // When the engine reports no support, the current module is discarded. A new one is
            // built only after the service answers a probe, with up to 5 attempts.
            if (false == m_autoFanStopManager.IsEngineSupported)
            {
                try
                {
                    if (null != m_autoFanStopManager)
                    {
                        try
                        {
                            m_autoFanStopManager?.Dispose();
                        }
                        catch (Exception) { }
                        m_autoFanStopManager = null;
                    }

                    if (!WaitForAutoFanStopServiceReady(5, VAL_DISABLE_WAIT_AMOUT_OF_TIME_MS))
                    {
                        // Returning here leaves the module null. IsSupported then reports false,
                        // and later Refresh calls stop at the null check above.
                        return;
                    }

                    m_autoFanStopManager = new AutoFanStopManagementModule();

                    if (false == m_autoFanStopManager.IsSupported)
                    {
                        return;
                    }
                    else
                    {
                        try
                        {
                            m_autoFanStopManager.Read(ref m_configures);
                        }
                        catch (RemotingException)
                        {
                            // A remoting failure gets one more try with a fresh module. The cache
                            // is cleared first so that entries from the failed read are not kept.
                            if (m_configures.Count > 0)
                            {
                                m_configures.Clear();
                            }

                            try
                            {
                                m_autoFanStopManager?.Dispose();
                                m_autoFanStopManager = new AutoFanStopManagementModule();
                                m_autoFanStopManager.Read(ref m_configures);
                            }
                            catch (Exception) { }
                        }
                        catch (Exception)
                        {
                            if (m_configures.Count > 0)
                            {
                                m_configures.Clear();
                            }
                        }
                    }
                }
                catch (RemotingException)
                {
                    try { m_autoFanStopManager?.Dispose(); } catch (Exception) { }
                    m_autoFanStopManager = null;
                }
                catch (Exception)
                {
                    try { m_autoFanStopManager?.Dispose(); } catch (Exception) { }
                    m_autoFanStopManager = null;
                }
            }
            else
            {
                // When the engine is supported the cache is read directly. Only a remoting failure
                // triggers a rebuild, here with a shorter probe of up to 3 attempts; any other
                // failure leaves the cache as the read left it.
                try
                {
                    m_autoFanStopManager.Read(ref m_configures);
                }
                catch (RemotingException)
                {
                    try
                    {
                        m_autoFanStopManager?.Dispose();
                        m_autoFanStopManager = null;

                        if (WaitForAutoFanStopServiceReady(3, VAL_DISABLE_WAIT_AMOUT_OF_TIME_MS))
                        {
                            m_autoFanStopManager = new AutoFanStopManagementModule();
                            m_autoFanStopManager.Read(ref m_configures);
                        }
                    }
                    catch (Exception) { }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Write Fan Auto Stop Configs to Service
        /// </summary>
        /// <param name="newAutoFanStopConfigs"></param>
        /// <param name="originalAutoFanStopConfigs"></param>
        private void BulkEnableAutoFanStop(List<AutoFanStopConfig> newAutoFanStopConfigs, ref List<AutoFanStopConfig> originalAutoFanStopConfigs)
        {
            // Both lists must be non-empty and of equal length, and every user title must be in
            // the cache, or ArgumentException is thrown.
            // Fans the user is switching from enabled to disabled are handled first: their cached
            // MinimumValue is set to 2, the cache is written, and a fixed 4-second pause follows.
            // Then every field that differs (IsEnabled, input Index, MinimumValue, DebounceValue)
            // is copied into the cache, and the cache is written again only if something changed.
            // A false result from that write throws InvalidOperationException.
            int configIndex = 0;
            List<int> userDisableIndexTable = null;
            bool isModifiedConfigs = false;
            Stopwatch timeElapsed = null;

            if (null == newAutoFanStopConfigs || 0 == newAutoFanStopConfigs.Count)
            {
                throw new ArgumentException();
            }

            if (null == originalAutoFanStopConfigs || 0 == originalAutoFanStopConfigs.Count)
            {
                throw new ArgumentException();
            }

            userDisableIndexTable = new List<int>();

            if (false == FindDisableFanControl(newAutoFanStopConfigs, originalAutoFanStopConfigs, ref userDisableIndexTable))
            {
                throw new ArgumentException();
            }

            for (int i = 0; i < newAutoFanStopConfigs.Count; ++i)
            {
                if (AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, newAutoFanStopConfigs[i].Title) < 0)
                {
                    throw new ArgumentException();
                }
            }

            // Example: the cache has fan A enabled and the user's list has A disabled. A's cached
            // MinimumValue becomes 2 and is written, and the thread sleeps 4000 ms. The loop below
            // then copies IsEnabled=false and the user's MinimumValue into A and writes again.
            if (userDisableIndexTable.Count > 0)
            {
                timeElapsed = Stopwatch.StartNew();

                for (int i = 0; i < userDisableIndexTable.Count; ++i)
                {
                    configIndex = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, newAutoFanStopConfigs[userDisableIndexTable[i]].Title);
                    originalAutoFanStopConfigs[configIndex].TemperatureInputConfig.MinimumValue = 2;
                }

                m_autoFanStopManager.Write(originalAutoFanStopConfigs);

                for (int i = 0; i < VAL_DISABLE_WAIT_COUNT; ++i)
                {
                    Thread.Sleep(VAL_DISABLE_WAIT_AMOUT_OF_TIME_MS);
                }

                timeElapsed.Stop();
            }

            // Walks the user's list by position, which matches the cache length after the check
            // above. Each fan's cache entry is found by title, so the two lists may be in
            // different orders.
            for (int i = 0; i < originalAutoFanStopConfigs.Count; ++i)
            {
                configIndex = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, newAutoFanStopConfigs[i].Title);
                if (originalAutoFanStopConfigs[configIndex].IsEnabled != newAutoFanStopConfigs[i].IsEnabled)
                {
                    originalAutoFanStopConfigs[configIndex].IsEnabled = newAutoFanStopConfigs[i].IsEnabled;
                    isModifiedConfigs = true;
                }

                if (originalAutoFanStopConfigs[configIndex].TemperatureInputConfig.Index != newAutoFanStopConfigs[i].TemperatureInputConfig.Index)
                {
                    originalAutoFanStopConfigs[configIndex].TemperatureInputConfig.Index = newAutoFanStopConfigs[i].TemperatureInputConfig.Index;
                    isModifiedConfigs = true;
                }

                if (originalAutoFanStopConfigs[configIndex].TemperatureInputConfig.MinimumValue != newAutoFanStopConfigs[i].TemperatureInputConfig.MinimumValue)
                {
                    originalAutoFanStopConfigs[configIndex].TemperatureInputConfig.MinimumValue = newAutoFanStopConfigs[i].TemperatureInputConfig.MinimumValue;
                    isModifiedConfigs = true;
                }

                if (originalAutoFanStopConfigs[configIndex].TemperatureInputConfig.DebounceValue != newAutoFanStopConfigs[i].TemperatureInputConfig.DebounceValue)
                {
                    originalAutoFanStopConfigs[configIndex].TemperatureInputConfig.DebounceValue = newAutoFanStopConfigs[i].TemperatureInputConfig.DebounceValue;
                    isModifiedConfigs = true;
                }
            }

            // With no difference found, the service is not called again and Write still returns
            // true.
            if (!isModifiedConfigs)
            {
                return;
            }

            if (false == m_autoFanStopManager.Write(originalAutoFanStopConfigs))
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Lists, by position in the user's list, the fans that are disabled there but enabled in
        /// the cache entry with the same title. Fans whose title is not in the cache are skipped.
        /// Returns false only when the table is null or the two lists differ in length. Example:
        /// user [A off, B off] and cache [B on, A off] give [1].
        /// </summary>
        private bool FindDisableFanControl(List<AutoFanStopConfig> userAutoFanStopConfigs, List<AutoFanStopConfig> originalAutoFanStopConfigs, ref List<int> pUserDisableIndexTable)
        {
            bool ret = false;
            int length = 0;
            int indexFound = 0;

            if (null == pUserDisableIndexTable)
            {
                return ret;
            }

            if (pUserDisableIndexTable.Count > 0)
            {
                pUserDisableIndexTable.Clear();
            }

            if (userAutoFanStopConfigs.Count != originalAutoFanStopConfigs.Count)
            {
                return ret;
            }

            length = userAutoFanStopConfigs.Count;
            ret = true;

            for (int i = 0; i < length; ++i)
            {
                if (!userAutoFanStopConfigs[i].IsEnabled)
                {
                    indexFound = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, userAutoFanStopConfigs[i].Title);
                    if (indexFound >= 0)
                    {
                        if (userAutoFanStopConfigs[i].IsEnabled != originalAutoFanStopConfigs[indexFound].IsEnabled)
                        {
                            pUserDisableIndexTable.Add(i);
                        }
                    }
                }
            }

            return ret;
        }

        #endregion
    }
}
