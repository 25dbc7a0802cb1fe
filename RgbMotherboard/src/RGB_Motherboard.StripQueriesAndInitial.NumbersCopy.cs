/*
 * Implements the colour-order calibration, addressable-strip and settings entry points of the
 * motherboard lighting class, routing each call to whichever controller object initialisation
 * selected. Initial() reads board identity and LED ids, then picks one path: a USB collection of
 * IT8297-type MCUs (coll97), a mixed controller (mixCtrlObj), an IT8295 MCU (mcu8295) or an IT86xx
 * control object loaded by reflection, and records the matching DevId. Later calls test the same
 * state (bCtrlFromUsb, LedCtrlBy, bUseIT8295, McuCount) to reach that object, so Initial() must
 * run before them. Calibration is a sequence: WhatColorSee for steps 1 to 3, then CorrectionDone
 * to apply the result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using RGBFI;
using RgbCommon;
using RgbMotherboard.IT8295;
using RgbMotherboard.IT8297_5702;

namespace RgbMotherboard {
    //
    // Color match support
    //
    public partial class RGB_Motherboard : IRGBDev, ICorrection, IDStripLight {
        /// <summary>
        /// Returns 1 when a calibration was applied or handed to a controller, and 0 when
        /// calibration mode is off or no branch matches.
        /// </summary>
        public int CorrectionDone() {
            int     iRet = 1;

            if( !bCorr )
                return 0;
            // This ordered comparison depends on the enum's numeric order, so it must stay first;
            // MixType1 and IT86xx_ARGB are only reached when their values are below IT5701.
            if( LedCtrlBy >= LED_CTRL_BY.IT5701 ) {
                coll97.SetStripPinDefine( 1 );
                coll97.ClearParameter( 0, 0 );
                // The predicate is never true, so SpinUntil always runs out its full 20 ms
                // timeout, giving a fixed delay without Thread.Sleep.
                System.Threading.SpinWait.SpinUntil( () => false, 20 ); // mini Sleep for MCU
                coll97.Calibrate_Done();
                System.Threading.SpinWait.SpinUntil( () => false, 20 ); // mini Sleep for MCU
				return 1;
			} else if( LedCtrlBy == LED_CTRL_BY.MixType1 ) {
                mixCtrlObj.SetStripPinDefine( 1 );
                mixCtrlObj.ClearParameter( 0 );
                System.Threading.SpinWait.SpinUntil( () => false, 20 ); // mini Sleep for MCU
                mixCtrlObj.Calibrate_Done();
                System.Threading.SpinWait.SpinUntil( () => false, 20 ); // mini Sleep for MCU
                return 1;
			} else if( LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB ) {
                // from ioLight.dll
                int val = ( it86xx_calib_val[0] * 100 ) + ( it86xx_calib_val[1] * 10 ) + ( it86xx_calib_val[2] );
                // 0xFF marks "no valid order". Only the six permutations of 1, 2 and 3 map to an
                // index; a repeated answer such as 111 leaves nothing applied, yet the method
                // still returns 1.
                int nIndex = 0xFF;
                switch( val ) {
                    // Worked example: answers step 1 = 1, step 2 = 2 and step 3 = 3 are stored by
                    // WhatColorSee as [1]=1, [2]=2 and [0]=3, so val = 3*100 + 1*10 + 2 = 312,
                    // which selects index 0.
                    case 312: nIndex = 0; break;    // RGB
                    case 132: nIndex = 1; break;    // GBR
                    case 321: nIndex = 2; break;    // RBG
                    case 231: nIndex = 3; break;    // BRG
                    case 213: nIndex = 4; break;    // BGR
                    case 123: nIndex = 5; break;    // GRB
                    default: break;
                }
                if( nIndex != 0xFF ) {
                    // use ioLight.dll to process color sequence
                    ( ( dynamic )assLedIoControl ).Adjust_IT86xx_RGB_ARGB( it86xx_calib_zone, ( byte )nIndex );
                    //
                    // Save to xml
                    if( it86xx_calib_zone == 0 )
                        SetXmlAttrVal( "html/it86xx_calib", "argb1", nIndex.ToString() );
                    else
                        SetXmlAttrVal( "html/it86xx_calib", "argb2", nIndex.ToString() );
                }
            } else if( bUseIT8295 ) {
                // The IT8295 path only sets the pin define and returns 1; its calibration values
                // were already sent step by step in WhatColorSee.
                mcu8295.Set_RGBStripLight_PinDefine( 1 );
			} else
                iRet = 0;
            return iRet;
        }

        /// <summary>
        /// Records which colour the user saw for one calibration step; both arguments must be 1 to
        /// 3, otherwise E_FAIL. MCU-backed controllers receive each answer at once, while
        /// IT86xx_ARGB only buffers it for CorrectionDone.
        /// </summary>
        public int WhatColorSee(int step, int color_see) {
            if( !bCorr )
                return E_FAIL;
            if( step < 1 || step > 3 || color_see < 1 || color_see > 3 )
                return E_FAIL;
            if( bCtrlFromUsb ) {
                coll97.GetCalibrationValue( step, color_see );
                return 0;
            } else if( LedCtrlBy == LED_CTRL_BY.MixType1 ) {
                mixCtrlObj.GetCalibrationValue( step, color_see );
                return 0;
            } else if( LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB ) {
                // save color value to array
                switch( step ) {
                    // Step 1 lands in slot 1, step 2 in slot 2 and step 3 in slot 0, which is the
                    // slot order CorrectionDone reads as hundreds, tens and units.
                    case 1: it86xx_calib_val[1] = ( byte )color_see; break; // G
                    case 2: it86xx_calib_val[2] = ( byte )color_see; break; // B
                    case 3: it86xx_calib_val[0] = ( byte )color_see; break; // R
                    default: break;
                }
                return 0;

            } else if( LedCtrlBy == LED_CTRL_BY.IT8295 ) {
                mcu8295.GetCalibrationValue( step, color_see );
                return 0;
            }
            return E_FAIL;
        }

        /// <summary>
        /// Only the IT8295 path can switch the white light; every other controller keeps
        /// ERROR_INVALID_OPERATION, which SUCCEEDED turns into E_FAIL.
        /// </summary>
        public int WhiteLightSwitch(bool bOn) {
            uint uVal = ERROR_INVALID_OPERATION;

            if( bUseIT8295 ) {
                uVal = mcu8295.SwitchWhiteLight( (int)LedEnableFlags.STRIP_LIGHT_ENABLE, bOn );
            }
            return SUCCEEDED( uVal );
        }
        /// <summary>
        /// Prepares direct per-LED control on the first MCU, which must exist. bInAdvanced is set
        /// and the selected strips are turned off before any header is initialised.
        /// </summary>
        public int InitStrip(int select_strip, int led_count) {
            int     iRet    = E_FAIL;

            if( coll97.McuCount < 1 ) return E_FAIL;
            bInAdvanced = true;
            coll97.lstM97[0].TurnOff_DStrip( select_strip );
            // A header that is initialised sets the result to 0; a header-2 request is
            // initialised only on BX chips.
            if( ( select_strip & ( int )UsbLedStripSelect.USB_LED_HEADER_1 ) > 0 ) {
                coll97.lstM97[0].init_dstrip_direct_control( select_strip, led_count );
                iRet = 0;
            }
            if( ( select_strip & ( int )UsbLedStripSelect.USB_LED_HEADER_2 ) > 0 ) {
                if( coll97.lstM97[0].chip_ver == MCU_8297.ChipVer.BX ) {
                    coll97.lstM97[0].init_dstrip_direct_control( select_strip, led_count );
                    iRet = 0;
                }
            }
            return iRet;
        }
		/// <summary>
		/// Fills a six-slot array: slots 0 to 2 hold the R, G and B order values of strip 0, and
		/// slots 3 to 5 hold strip 1's values on BX chips or -1 elsewhere. The length is checked
		/// only when an MCU exists; with no MCU, E_FAIL is returned without touching the array.
		/// </summary>
		public int GetRGBSequence(ref int[] rgbSeq) {
            int     iRet = 0;

            if( coll97.McuCount > 0 ) {
                if( rgbSeq.Length != 6 ) return E_FAIL;

                rgbSeq[ 0 ] = coll97.lstM97[0].Cal_For_DStrip0.R;
                rgbSeq[ 1 ] = coll97.lstM97[0].Cal_For_DStrip0.G;
                rgbSeq[ 2 ] = coll97.lstM97[0].Cal_For_DStrip0.B;
                if( coll97.lstM97[0].chip_ver == MCU_8297.ChipVer.BX ) {
                    rgbSeq[ 3 ] = coll97.lstM97[0].Cal_For_DStrip1.R;
                    rgbSeq[ 4 ] = coll97.lstM97[0].Cal_For_DStrip1.G;
                    rgbSeq[ 5 ] = coll97.lstM97[0].Cal_For_DStrip1.B;
                } else {
                    rgbSeq[ 3 ] = rgbSeq[ 4 ] = rgbSeq[ 5 ] = -1;
                }
            } else
                iRet = E_FAIL; 
            return iRet;
        }
        /// <summary>
        /// Must follow InitStrip on the same strip selection; only the first MCU in the collection
        /// is used.
        /// </summary>
        public int DirectControlStart(int select_strip) {
            if( coll97.McuCount < 1 )
                return E_FAIL;
            coll97.lstM97[0].dstrip_direct_control_start( select_strip );
            return 0;
        }

        /// <summary>
        /// Sends one frame of LED data to the first MCU; with no MCU the frame is dropped silently
        /// and the caller gets no signal.
        /// </summary>
        public void UpdatePattern(int select_strip, byte[] buf) {
            if( coll97.McuCount < 1 )
                return;
            coll97.lstM97[0].update_ddc_buffer( select_strip, buf );
        }

        public int Gen2StripSupported() {
            return SupportGen2ARGB();
        }

        //
        // Support gen2 ARGB header
        // 1: support, 0: not support
        //
        public int SupportGen2ARGB() {
            // Defaults to 0, so the IT8295, IT86xx and no-MCU cases all report no support.
            int     iRet    = 0;

            if( bCtrlFromUsb ) {
                // MB communicated by USB
                if( coll97.McuCount > 0 )
                    iRet = coll97.lstM97[ 0 ].Gen2StripDetectSupport();
            } else if( LedCtrlBy == LED_CTRL_BY.MixType1 ) {
                iRet = mixCtrlObj.SuppGen2StripDetect();
            }
            return iRet;
        }
        public int Gen2ARGBScanComplete() {
            return GetGen2ScanState();
        }
        public int GetMbId() {
            return ( int )MB_Id;
        }
        public int GetMcuType() {
            return ( int )LedCtrlBy;
        }
        /// <summary>
        /// Casting the 64-bit id to uint keeps only its low 32 bits.
        /// </summary>
        public uint GetLedId() {
            return ( uint )LedId64;
        }
        public ulong GetLedId64() {
            return LedId64;
        }
        /// <summary>
        /// Adds one MCU_8297 to coll97 for each listed device that is an IT8297. repLen is indexed
        /// by each device's devNum, so it must cover every devNum in lstDevs.
        /// </summary>
        public void CheckMcuOnLine(ushort mcu_DevId, Connected_Devices[] lstDevs, HID_ReportByteLengt[] repLen) {
            bool bFound = false;
            foreach( Connected_Devices cdev in lstDevs ){
				LogFile.wrLog( $"[msg_521]: cdev.device = {cdev.device}", false );

				if ( cdev.device == McuOnDevice.IT8297 ) {
                    MCU_8297         Mcu_97 = null;

                    // Device id 0x8297 uses the constructor without LedCtrlBy; any other id also
                    // passes the controller type.
                    if( mcu_DevId == 0x8297 ) {
                        Mcu_97 = new MCU_8297( cdev.devNum, repLen[ cdev.devNum ].FeatureLength, LedIdv4, MB_Id, CurrentPath1, modelName );
                    } else {
                        Mcu_97 = new MCU_8297( cdev.devNum, repLen[ cdev.devNum ].FeatureLength, LedIdv4, MB_Id, CurrentPath1, modelName, LedCtrlBy );
                    }
                    coll97.Add( Mcu_97 );
                    bFound = true;
                }
            }
            // DevId is left unchanged when no IT8297 device is found.
            if( bFound ) DevId = ( uint )LedDeviceId.IT8297_5702;
        }
        //
        // 2021/07/13 edtors call this function by Button on UI.
        // when click this button, editor should got the return value,
        // then generate the json file.
        //
        public string GetLedSetting() {
            // Serialises the current LED parameter list; any serialisation error is logged and
            // yields an empty string rather than an exception.
            string      sVal    = "";

			try {
                sVal = Json_Fun.Get_Json_String( lstParam, typeof( List<LEDParam> ) );
            } catch( Exception ex ) {
                sVal = "";
                LogFile.wrLog( "[ex9244]: GetLedSetting(), " + ex.Message, false );
            }
            return sVal;
        }
        public string GetLedLayoutInfo() {
            string      sVal    = "";

			try {
                sVal = Json_Fun.Get_Json_String( lstLayout, typeof( List<LED_LAYOUT> ) );
            } catch( Exception ex ) {
                sVal = "";
                LogFile.wrLog( "[ex9244]: GetLedSetting(), " + ex.Message, false );
            }
            return sVal;
        }
        // save_option:
        // bit0: save usdata2.xml, bit1, save MCU setting
        public void SaveSetting(int save_opt) {
			// Bit 1 (value 2) writes to the controller and bit 0 (value 1) writes the XML. For
			// example, save_opt = 3 does both, controller first; the MCU write is skipped silently
			// on IT86xx and mixed controllers.
			if ( ( save_opt & 2 ) > 0 ) {
                if( bCtrlFromUsb ) {
                    coll97.SaveSetting();
                } else if( bUseIT8295 ) {
                    mcu8295.SaveCurrentSetting();
                }
            }
            //
            // Save xml
            if( ( save_opt & 1 ) > 0 ) {
                SaveUsdata2Xml();
            }
        }
        public void save_led_parameters(int _enable_) {
            // With no MCU in the list the call does nothing.
            if( coll97.lstM97.Count < 1 ) return;

            coll97.SaveLedParameters( _enable_ );
        }
        public int GetPwrStateSettingVal() {
			return iPwrStaCurVal;
        }
        public string GetLedSuspOptItem() {
			return sLedPwrStaSetupData;
        }

        public string GetDStripCfg() {
			return Json_Fun.Get_Json_String( gen2_strip_cfg, typeof( Gen2StripCfg ) );
        }

        public string GetDStripPhInfo(int _strip) {
			string      sVal    = "";

            // Only headers 0 and 1 have info; any other index returns an empty string.
            switch( _strip ) {
                case 0: sVal = jsFiles.header0_info; break;
                case 1: sVal = jsFiles.header1_info; break;
                default: break;
            }
            return sVal;
        }

        public int GetGen2ScanState() {
            return iGen2ScanDone;
        }

        /// <summary>
        /// Passes iSpecial along with the JSON so the collection can apply its special-case
        /// handling.
        /// </summary>
        public uint EasySetRGB(string jStr) {
            return coll97.EasySetMode( jStr, iSpecial );
        }

        /// <summary>
        /// Returns false only when the USB or fallback MCU connection finds no device or the IT86xx
        /// control fails to load; other failures are logged and setup continues.
        /// </summary>
        private bool Initial() {
            bool            bRet        = true;
            int             iDataLen    = 0;
            byte[]          bModelName  = new byte[ 32 ];
            StringBuilder   sbSetupData = new StringBuilder( 512 );

            LogFile.wrLog( "[msg_1001]: Initial_1() is called", false );
            uSMBCtrlInitSucc = ( uResult )InvkSMBCtrl.uInitialed;
            // A failed SMBCtrl initialisation is only logged; the calls below are still made.
            if( ( int )uSMBCtrlInitSucc == ( int )ERROR_INVALID_OPERATION ) {
                LogFile.wrLog( "[err_001]: SMBCtrl.dll initial fail.", false );
            }
            //
            // LED power state setup
            if( InvkSMBCtrl.ChkEzSetupSupport() == 0 ) {
                iDataLen = InvkSMBCtrl.GetLedPwrSteSetupDataLength();
                // A length of -1 or 0 means no setup data, so the text and current value keep
                // their previous contents.
                if( iDataLen != -1 && iDataLen != 0 ) {
                    InvkSMBCtrl.GetLedPwrStateSetupData( sbSetupData, 512 );
                    sLedPwrStaSetupData = sbSetupData.ToString();
                    int iCurVal = InvkSMBCtrl.GetLedPwrStateCurrentValue();
                    if( iCurVal != -1 )
                        iPwrStaCurVal = iCurVal;
                }
                // If the first XML write fails, the file is restored and the write retried once;
                // cval is then written unconditionally.
                if( !SetXmlAttrVal( "html/mb_led_susp_sta", "bval", iPwrStaCurVal.ToString() ) ) {
                    restoreUsdata2Xml();
                    SetXmlAttrVal( "html/mb_led_susp_sta", "bval", iPwrStaCurVal.ToString() );
                }
                SetXmlAttrVal( "html/mb_led_susp_sta", "cval", iPwrStaCurVal.ToString() );
            }
            MB_Platform = InvkSMBCtrl.sPlatform;
            MB_Id       = ( MBIdentify )InvkSMBCtrl.GetMBId();
            InvkSMBCtrl.GetModelName( bModelName );
            // The fixed 32-byte buffer is NUL-padded, so trailing NULs are trimmed; the name is
            // lower-cased before use, and a blank name becomes "Unknown".
            modelName   = Encoding.Default.GetString( bModelName ).TrimEnd( '\0' ).ToLower();
            if( string.IsNullOrWhiteSpace( modelName ) )
                DeviceName = "Unknown";
            else
                DeviceName = modelName;
            //
            // LED id
            if( ( int )MB_Id >= 201 ) {
                // Board ids of 201 and above use only the 64-bit LED id with a parser; LedIdv3 and
                // LedIdv4 are not read for them, and they remain whatever values they already
                // held.
                bIsLedId64      = true;
                LedId64         = InvkSMBCtrl.GetLEDId64();
                ledId64Parser   = new LedId64Parser( LedId64 );
            } else {
                LedIdv3 = InvkSMBCtrl.GetSIVId();
                LedId64 = InvkSMBCtrl.GetLEDId64();
                LedIdv4 = InvkSMBCtrl.GetLEDId();
                LogFile.wrLog( $"[msg_9136]: LED ID v3 is 0x{LedIdv3:X8}, v4 is 0x{LedIdv4:X8}" + ", MB_Id = " + MB_Id.ToString(), false );
            }
            if( MB_Id != 0 ) {
                if( LedFuncSupported() != 0 ) {
                    if( !GetLayoutInfo() )
                        LogFile.wrLog( "[err_002]: GetLayoutInfo() return false", false );
                    // These configuration steps run before the branch on controller type below,
                    // and the USB path depends on the gen2 scan flag they prepare.
                    ParseUsdata2Xml();
                    ChkGen2InitScan();
                    ParseCfgXml();
                    if( bCtrlFromUsb ) {
                        if( !bWave1Support )
                            Task.Factory.StartNew( new Action( InitDefaultRgbEff ) );
                        LEDTiming.LoadSpeedValFromXml( "IT8297", false );
                        if( LedCtrlBy == LED_CTRL_BY.IT5711 )
                            LogFile.wrLog( "[msg_001]: Identify LED control by IT5711 from LED Id.", false );
                        else if( LedCtrlBy == LED_CTRL_BY.IT5701 || LedCtrlBy == LED_CTRL_BY.IT5702 )
                            LogFile.wrLog( "[msg_002]: Identify LED control by IT570x from LED Id.", false );
                        else if( LedCtrlBy == LED_CTRL_BY.IT82950 )
                            LogFile.wrLog( "[msg_003]: Identify LED control by IT82950 from LED Id.", false );
                        else
                            LogFile.wrLog( "[msg_014]: Identify LED control by IT8297 from LED Id.", false );
                        // Layout is copied before connecting, then copied again after connecting
                        // when non-empty, so the connected MCUs also receive it.
                        coll97.mCurrentPath = CurrentPath1;
                        coll97.CopyLayoutInfo( lstLayout );
                        ConnectMCU();
                        if( coll97.McuCount < 1 ) {
                            LogFile.wrLog( "[*** fatal_err_004 ***]: Can't Connect to MCU on motherboard.", false );
                            return false;
                        }
                        bSuppGen2Strip = coll97.lstM97[ 0 ].Gen2StripDetectSupport() == 1;
                        if( lstLayout.Count > 0 )
                            coll97.CopyLayoutInfo( lstLayout );
                        // Reorganize is only needed when more than one MCU was connected.
                        if( coll97.McuCount > 1 )
                            coll97.Reorganize();
                        // The gen2 scan runs on a background task and sets iGen2ScanDone to 1 only
                        // after the scan, config update and parameter save finish; callers poll
                        // GetGen2ScanState until it reads 1.
                        if( bSuppGen2Strip && gen2_init_scan_flag > 0 ) {
                            Task.Factory.StartNew( () => {
                                ChkGen2ARGBCfg( gen2_init_scan_flag );
                                coll97.UpdateGen2StripCfg( ref gen2_strip_cfg );
                                coll97.SaveLedParameters( 0 );
                                iGen2ScanDone = 1;
                            } );
                        } else {
                            iGen2ScanDone = 1;
                            coll97.SaveLedParameters( 0 );
                        }
                        // A firmware version of 0 is treated as unknown and is not written to the
                        // registry.
                        if( coll97.lstM97[ 0 ].uFwVer != 0 ) {
                            McuFwVer = coll97.lstM97[ 0 ].uFwVer;
                            SetRegVal( "MCUFwVer", ( int )McuFwVer );
                        }
                        DevId = ( uint )LedDeviceId.IT8297_5702;
                    } else if( LedCtrlBy == LED_CTRL_BY.MixType1 ) {
                        LEDTiming.LoadSpeedValFromXml( "IT8297", false );
                        mixCtrlObj = new MixControl( LedIdv3, LedIdv4, MB_Id, CurrentPath1, modelName, LedCtrlBy );
                        if( lstLayout.Count > 0 )
                            mixCtrlObj.CopyLayoutInfo( lstLayout );
                        bSuppGen2Strip = mixCtrlObj.SuppGen2StripDetect() == 1;
                        // Without a scan, iGen2ScanDone is set right away.
                        if( bSuppGen2Strip && gen2_init_scan_flag > 0 ) {
                            Task.Factory.StartNew( () => {
                                mixCtrlObj.ScanGen2Strip( gen2_init_scan_flag, true );
                                mixCtrlObj.UpdateGen2StripCfg( ref gen2_strip_cfg );
                                iGen2ScanDone = 1;
                            } );
                        } else {
                            iGen2ScanDone = 1;
                        }
                        DevId = 0x01000004;
                    } else if( LedCtrlBy == LED_CTRL_BY.IT8295 ) {
                        mcu8295 = new IT8295.MCU_8295( LedIdv4, it8295_max_divs, MB_Id, CurrentPath1 );
                        mcu8295.CopyLayoutInfo( lstLayout );
                        LEDTiming.LoadSpeedValFromXml( "IT8295", false );
                        DevId = ( uint )LedDeviceId.IT8297_5702;
                        bUseIT8295 = true;
                    } else if( LedCtrlBy == LED_CTRL_BY.IT86xx || LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB ) {
                        ShareMethods.CopyLayoutInfo( lstLayout );
                        try {
                            // The IT86xx control type is loaded by assembly-qualified name and
                            // called through dynamic, so a missing assembly or method fails only
                            // at run time and is caught below.
                            Type tLedCtrl = Type.GetType( "LedIoControl.LedControl, LedIoControl" );
                            assLedIoControl = Activator.CreateInstance( tLedCtrl, new object[] { LedIdv3, LedIdv4 } );
                            IocScenObj = new SceneObject();
                            IocScenObj.GetCfgXmlPath( usdata2Xml );
                            // Stored calibration indexes 1 to 5 are reapplied per zone (0 and 1);
                            // 0 and out-of-range values are not sent.
                            if( it86xx_argb1_calib > 0 && it86xx_argb1_calib < 6 )
                                ( ( dynamic )assLedIoControl ).Adjust_IT86xx_RGB_ARGB( 0, ( byte )it86xx_argb1_calib );
                            if( it86xx_argb2_calib > 0 && it86xx_argb2_calib < 6 )
                                ( ( dynamic )assLedIoControl ).Adjust_IT86xx_RGB_ARGB( 1, ( byte )it86xx_argb2_calib );
                        } catch( Exception ex ) {
                            LogFile.wrLog( "[ex524]: Initial(), Load IOLight.dll fail, " + ex.Message, false );
                            bRet = false;
                        }
                        // DevId is still set when loading failed, but bRet is then false.
                        DevId = LedCtrlBy == LED_CTRL_BY.IT86xx ? 0x01000003u : 0x01000005u;
                    }
                } else {
                    // Boards without LED function support fall back to the second connection
                    // method and require at least one MCU.
                    ConnectMCU_2();
                    if( coll97.McuCount < 1 ) {
                        LogFile.wrLog( "[err_005]: Can't found MCU on motherboard.", false );
                        return false;
                    }
                    if( coll97.McuCount > 1 )
                        coll97.Reorganize();
                    if( coll97.lstM97[ 0 ].uFwVer != 0 ) {
                        McuFwVer = coll97.lstM97[ 0 ].uFwVer;
                        SetRegVal( "MCUFwVer", ( int )McuFwVer );
                    }
                    DevId = 0x01000002;
                }
            } else if( LedIdv4 != 0 ) {
                // With no board id but a non-zero LED id, the same fallback connection is used.
                ConnectMCU_2();
                if( coll97.McuCount < 1 ) {
                    LogFile.wrLog( "[err_009]: Can't found MCU on motherboard.", false );
                    return false;
                }
                if( coll97.McuCount > 1 )
                    coll97.Reorganize();
                if( coll97.lstM97[ 0 ].uFwVer != 0 ) {
                    McuFwVer = coll97.lstM97[ 0 ].uFwVer;
                    SetRegVal( "MCUFwVer", ( int )McuFwVer );
                }
                DevId = 0x01000002;
            }
            return bRet;
        }

        /// <summary>
        /// Maps a Win32-style result to an HRESULT-style int: 0 stays 0 and any other value becomes
        /// E_FAIL.
        /// </summary>
        private int SUCCEEDED(uint _u) {
            if( _u == 0 )
                return 0;
            return E_FAIL;
        }

        private void ChkGen2ARGBCfg(int scanFlag) {
            coll97.ScanGen2Strip( scanFlag, true );
        }

        private bool chk_platform_for_wave1() {
            switch( ( int )MB_Id ) {
                case 24: case 25: case 27: case 28: case 31: case 32:
                case 111: case 112: case 114: case 115: case 117:
                case 119: case 120: case 121: case 123:
                case 201: case 205: case 207:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Accepts every board id in the wave1 list plus 22, 23 and 35.
        /// </summary>
        private bool chk_platform_for_wave2() {
            switch( ( int )MB_Id ) {
                case 22: case 23: case 24: case 25: case 27: case 28:
                case 31: case 32: case 35:
                case 111: case 112: case 114: case 115: case 117:
                case 119: case 120: case 121: case 123:
                case 201: case 205: case 207:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sets MB_Platform to 1 for CPU names containing "intel" and 2 for "amd", ignoring case.
        /// Any other name leaves it unchanged and still returns 0; a missing key, empty name or
        /// exception returns ERROR_INVALID_OPERATION.
        /// </summary>
        private uint GetPlatform() {
            uint            uRet    = 0;
            RegistryKey     regKey  = Registry.LocalMachine;
            string          sSubKey = "HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0";

            try {
                regKey = regKey.OpenSubKey( sSubKey );
                if( regKey != null ) {
                    string sCpuName = ( string )regKey.GetValue( "ProcessorNameString", "" );
                    if( !string.IsNullOrEmpty( sCpuName ) ) {
                        if( sCpuName.ToLower().Contains( "intel" ) )
                            MB_Platform = ( PLATFORM )1;
                        else if( sCpuName.ToLower().Contains( "amd" ) )
                            MB_Platform = ( PLATFORM )2;
                    } else
                        uRet = ERROR_INVALID_OPERATION;
                } else
                    uRet = ERROR_INVALID_OPERATION;
            } catch( Exception ex ) {
                uRet = ERROR_INVALID_OPERATION;
                LogFile.wrLog( "[ex391]: GetPlatform(), " + ex.Message, false );
            } finally {
                // The key is closed in finally so it is released on every path, including
                // exceptions.
                if( regKey != null )
                    regKey.Close();
            }
            return uRet;
        }

        private bool InitSMBCtrl() {
            return false;
        }

        /// <summary>
        /// True when LED functions are enabled and any bit of bitmask is set in LedIdv4. For
        /// example, LedIdv4 = 0x05 and bitmask 0x04 gives true, while bitmask 0x02 gives false.
        /// </summary>
        private bool ModeSupport(uint bitmask) {
            if( LedFuncType == 0 )
                return false;
            return ( LedIdv4 & bitmask ) > 0;
        }
    }
}
