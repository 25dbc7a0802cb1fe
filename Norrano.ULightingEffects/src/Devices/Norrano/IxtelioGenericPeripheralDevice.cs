/*
 * Base for peripheral devices that rely on the shared IxtelioFindPeripheralDevice singleton. The
 * constructor copies the library version when the finder is supported, but leaves IsSupported
 * false either way; InitializeLib initialises the finder when needed and copies its device IDs
 * into the caller's list.
 */
using System;
using System.Collections.Generic;

namespace Norrano.ULightingEffects.Devices.Norrano
{
    public class IxtelioGenericPeripheralDevice
    {
        #region Public Properies
        public bool IsSupported { get; set; }
        public Version SDKVersion { get; protected set; }
        public IxtelioPeripheralDeviceIds ID { get; protected set; }
        #endregion

        #region Constructor
        public IxtelioGenericPeripheralDevice()
        {
            IxtelioFindPeripheralDevice findDevice = null;
            IsSupported = false;
            SDKVersion = new Version(0, 0);
            ID = IxtelioPeripheralDeviceIds.None;

            findDevice = IxtelioFindPeripheralDevice.Instance;
            if (!findDevice.IsSupported) return;
            SDKVersion = findDevice.SDKVersion;
            IsSupported = false;
        }
        #endregion

        #region Protected Functions
        /// <summary>
        /// Initialises the finder when bForceInit is set or it holds no IDs yet, and otherwise
        /// reuses its cached IDs. An initialisation reporting zero devices returns
        /// USDK_IXTELIO_NOT_FOUND_PERIPHERAL_DEVICE. IDs are appended to whatever the list already
        /// holds.
        /// </summary>
        protected UInt32 InitializeLib(Boolean bForceInit, ref List<IxtelioPeripheralDeviceIds> pCurrentDeviceIds)
        {
            UInt32 uStatus = 0;
            IxtelioFindPeripheralDevice findDevice = null;
            Int32 iDevCount = 0;


            findDevice = IxtelioFindPeripheralDevice.Instance;
            uStatus = Ule_Status.USDK_IXTELIO_LIGHTING_LIB_IS_NOT_INSTALLED;
            if (!findDevice.IsSupported) return uStatus;

            if (bForceInit || findDevice.DeviceIds.Count == 0)
            {
                uStatus = findDevice.Initialize(out iDevCount);
                if (uStatus != Ule_Status.Ule_SUCCESS) return uStatus;
                if (iDevCount == 0)
                {
                    uStatus = Ule_Status.USDK_IXTELIO_NOT_FOUND_PERIPHERAL_DEVICE;
                    return uStatus;
                }
            }

            for (int i = 0; i < findDevice.DeviceIds.Count; i++)
            {
                pCurrentDeviceIds.Add(findDevice.DeviceIds[i]);
            }
            uStatus = Ule_Status.Ule_SUCCESS;
            return uStatus;
        }
        #endregion
    }
}
