/*
 * Drives the board's lighting through one of several controller back ends and picks which one by
 * instance flags: coll97 when bCtrlFromUsb is set, mixCtrlObj when LedCtrlBy is MixType1, mcu8295
 * when bUseIT8295 is set, plus a dynamic IT86xx call used only for calibration. Apply takes an
 * integer option code, runs the matching action, and usually finishes with one shared apply step.
 * sInfo and lstParam carry data both in and out of those calls. Free puts a default or music-wave
 * effect back in place. Calibration runs PrepareCorrection to select a header and then
 * CorrectionStep1, 2 and 3 to show red, green and blue on it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Expressions;
using System.Threading;
using RGBFI;
using RgbCommon;
using RgbMotherboard.IT8297_5702;
using RgbMotherboard.IT8295;
using Microsoft.CSharp;

namespace RgbMotherboard
{
  public partial class RGB_Motherboard : IRGBDev, ICorrection, IDStripLight
  {
    /// <summary>
    /// Returns E_FAIL when bInit is not set or the option code is unknown; otherwise returns
    /// SUCCEEDED(hr) for the last hr stored, which stays 0 on paths that never call a
    /// status-returning method. The sInfo string is the input for options 10/11/101/501/502/504 and
    /// the output for option 10.
    /// </summary>
    public int Apply(int Option)
    {
      // Holds the status of the most recent call that reports one; later assignments overwrite
      // earlier ones, as in option 101, where only SaveToBios decides the result.
      uint hr = 0;
      int commaIdx = -1;
      int msdlState = -1;
      // Default speed and brightness used by option 504 when sInfo has no comma.
      int speed = 5;
      int brightness = 8;
      // Cleared by options that already push their own effect or only read or store state, so the
      // shared apply step after the switch is skipped for them.
      bool do_apply = true;
      if (!this.bInit)
        return RGB_Motherboard.E_FAIL;
      switch (Option)
      {
        // Pushes each RGBs entry as a static colour per index, either straight to the USB
        // controller or as a Static mode on the IT8295 with its last argument set to 9.
        case 1:
          this.bInAdvanced = true;
          for (int index = 0; index < this.RGBs.Count; ++index)
          {
            if (this.bCtrlFromUsb)
              this.set_divis_color_by_usb(index, this.RGBs[index].RGBtoUInt32());
            else if (this.bUseIT8295)
              this.mcu8295.AdvancedSetMode(index, LMode_8295.Static, this.RGBs[index].RGBtoUInt32(), 0, 9);
          }
          break;
        // Does nothing on the hardware; it only skips the USB and MixType1 apply, though the
        // IT8295 apply below still runs.
        case 2:
          do_apply = false;
          break;
        // Advanced mode from the JSON in sInfo; after setting the mode, each controller's LED
        // parameter list is copied into lstParam so option 12 and later calls can reuse it. With
        // no controller flag set, the JSON goes to SetIoLedMode.
        case 3:
          this.bInAdvanced = true;
          if (this.bCtrlFromUsb)
          {
            hr = this.coll97.AdvnacedSetMode(this.sInfo, this.iSpecial);
            this.lstParam = this.coll97.GetLedParamList();
            break;
          }
          if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.MixType1)
          {
            this.mixCtrlObj.AdvnacedSetMode(this.sInfo, 0);
            this.lstParam = this.mixCtrlObj.GetLedParamList();
            break;
          }
          if (this.bUseIT8295)
          {
            hr = (uint) this.mcu8295.jsAdvancedSetMode(JsonCmdStr:this.sInfo);
            this.lstParam = this.mcu8295.GetLedParamList();
            break;
          }
          this.SetIoLedMode(JsonParam:this.sInfo);
          break;
        case 4:
          // Clears the parameters of every LED (Idx -1) without applying.
          this.coll97.ClearParameter(0, Idx:-1);
          do_apply = false;
          break;
        case 5:
          break;
        case 6:
          this.coll97.StopScnTasks();
          break;
        // Stops the digital effect, ARGB 2.0 tasks and scene tasks together, then the shared apply
        // runs.
        case 7:
          this.coll97.StopDigitalLedEffect();
          this.coll97.StopARGB20Tasks();
          this.coll97.StopScnTasks();
          break;
        case 8:
          this.coll97.StartARGB20AdvEffect(sel_strip:LED_Strip.Strip_0);
          break;
        case 9:
          this.coll97.StartARGB20AdvEffect(sel_strip:LED_Strip.Strip_1);
          break;
        // Reports the firmware MSDL switch state back to the caller through sInfo; "99" is
        // returned when no USB MCU is present.
        case 10:
          if (this.coll97.McuCount > 0)
          {
            msdlState = this.coll97.GetFwMSDLSwitchState();
            this.sInfo = msdlState.ToString();
          }
          else
            this.sInfo = "99";
          do_apply = false;
          break;
        // Writes the MSDL switch state only when an MCU exists and sInfo parses to 0 or 1; any
        // other number is logged, and text that does not parse is ignored without a log entry.
        case 11:
          if (this.coll97.McuCount > 0 && int.TryParse(this.sInfo, out msdlState))
          {
            if (msdlState == 0 || msdlState == 1)
              this.coll97.SetFwMSDLSwitchState(iState:msdlState);
            else
              LogFile.wrLog("[err_0115]: Apply(), invalid parameter for call SetFwMSDLSwitchState().", false);
          }
          do_apply = false;
          break;
        // Re-sends the lstParam list kept from an earlier option 3, 501 or 502 with the
        // AdvnacedSetMode4 variant; it does nothing unless bCtrlFromUsb is set.
        case 12:
          this.bInAdvanced = true;
          if (this.bCtrlFromUsb)
            hr = this.coll97.AdvnacedSetMode4(this.lstParam, this.iSpecial);
          break;
        case 21:
          // Running effects are stopped first so the scan can address the strip while nothing else
          // drives it. The strip configuration is then refreshed into gen2_strip_cfg by reference
          // and saved on the USB path; the MixType1 path does not save.
          if (this.bCtrlFromUsb)
          {
            this.coll97.StopScnTasks();
            this.coll97.StopDigitalLedEffect();
            this.coll97.StopARGB20Tasks();
            this.coll97.ScanGen2StripLeds(eStrip:LED_Strip.Strip_0, bRgbType:true);
            this.coll97.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
            this.coll97.SaveLedParameters(Item1:0);
          }
          else if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.MixType1)
          {
            this.mixCtrlObj.StopScnTasks();
            this.mixCtrlObj.StopDigitalLedEffect();
            this.mixCtrlObj.StopARGB20Tasks();
            this.mixCtrlObj.ScanGen2StripLeds(eStrip:LED_Strip.Strip_0, bRgbType:true);
            this.mixCtrlObj.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
          }
          do_apply = false;
          break;
        case 22:
          if (this.bCtrlFromUsb)
          {
            this.coll97.StopScnTasks();
            this.coll97.StopDigitalLedEffect();
            this.coll97.StopARGB20Tasks();
            this.coll97.ScanGen2StripLeds(eStrip:LED_Strip.Strip_1, bRgbType:true);
            this.coll97.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
            this.coll97.SaveLedParameters(Item1:0);
          }
          else if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.MixType1)
          {
            this.mixCtrlObj.StopScnTasks();
            this.mixCtrlObj.StopDigitalLedEffect();
            this.mixCtrlObj.StopARGB20Tasks();
            this.mixCtrlObj.ScanGen2StripLeds(eStrip:LED_Strip.Strip_1, bRgbType:true);
            this.mixCtrlObj.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
          }
          do_apply = false;
          break;
        // Options 23 to 25 scan strips 2 to 4 and do not check bCtrlFromUsb; they always go
        // through coll97.
        case 23:
          this.coll97.StopScnTasks();
          this.coll97.StopDigitalLedEffect();
          this.coll97.StopARGB20Tasks();
          this.coll97.ScanGen2StripLeds(eStrip:LED_Strip.Strip_2, bRgbType:true);
          this.coll97.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
          this.coll97.SaveLedParameters(Item1:0);
          do_apply = false;
          break;
        case 24:
          this.coll97.StopScnTasks();
          this.coll97.StopDigitalLedEffect();
          this.coll97.StopARGB20Tasks();
          this.coll97.ScanGen2StripLeds(eStrip:LED_Strip.Strip_3, bRgbType:true);
          this.coll97.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
          this.coll97.SaveLedParameters(Item1:0);
          do_apply = false;
          break;
        case 25:
          this.coll97.StopScnTasks();
          this.coll97.StopDigitalLedEffect();
          this.coll97.StopARGB20Tasks();
          this.coll97.ScanGen2StripLeds(eStrip:LED_Strip.Strip_4, bRgbType:true);
          this.coll97.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
          this.coll97.SaveLedParameters(Item1:0);
          do_apply = false;
          break;
        // Stores the LED power state in the BIOS and then commits it. Values other than 0 or 1
        // break out with hr still 0. int.Parse throws on a null or non-numeric sInfo, and the
        // exception leaves Apply.
        case 101:
          int ledPwrState = int.Parse(this.sInfo);
          if (ledPwrState != 0 && ledPwrState != 1)
            break;
          hr = InvkSMBCtrl.SetLedPwrStateToBios(State:ledPwrState);
          hr = InvkSMBCtrl.SaveToBios();
          break;
        // Music-wave mode. A non-empty JSON list in sInfo replaces lstParam in place; an empty or
        // unparsable result keeps the old list. Every running effect and direct control is then
        // stopped and all LEDs are switched off before the wave mode is chosen.
        case 501:
          List<LEDParam> ledParams = new List<LEDParam>();
          if (this.sInfo != null && !string.IsNullOrEmpty(value:this.sInfo) && !string.IsNullOrWhiteSpace(value:this.sInfo))
          {
            ledParams = (List<LEDParam>) Json_Fun.From_Json_String(jsStr:this.sInfo, jsType:typeof (List<LEDParam>));
            if (ledParams != null && ledParams.Count > 0)
            {
              this.lstParam.Clear();
              this.lstParam.AddRange((IEnumerable<LEDParam>) ledParams);
            }
          }
          this.coll97.StopScnTasks();
          this.coll97.StopDigitalLedEffect();
          this.coll97.StopARGB20Tasks();
          this.coll97.disable_DLED_direct_control(HeadSel:SEL_DSTRIP.ALL);
          this.coll97.TurnOffLed(Index:-1);
          // SpinUntil with a condition that is always false just waits the full 25 ms timeout,
          // giving the controller time between the off and clear commands.
          SpinWait.SpinUntil((Func<bool>) (() => false), 25);
          this.coll97.ClearParameter(0, Idx:-1);
          SpinWait.SpinUntil((Func<bool>) (() => false), 25);
          // The board identity (MB_Id, together with the LedIdv4 value or DeviceName) selects the
          // wave effect. The first matching branch wins, so order matters: for example MB22 with
          // 28312031 gets AudioWaveX53 before the generic MB22/MB23 bWave1Support branch is
          // tested. Boards that match nothing get RGB20_RGB. Every branch passes Idx -1 and the
          // value 9 in the same position.
          if (this.MB_Id == MBIdentify.MB31 && this.LedIdv4 == 40894943U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWaveZ790HS, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB27 && this.LedIdv4 == 306184671U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SK6812_AudioWaveZ790, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB27 && this.LedIdv4 == 305136095U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWaveZ790, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB24 && this.LedIdv4 == 39846367U)
            hr = this.coll97.SetLedEffect(LMode_8297.RGB_Audio_XB55, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB24 && this.LedIdv4 == 22020575U)
            hr = this.coll97.SetLedEffect(LMode_8297.RGB_Audio_XB54, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB111 && this.LedIdv4 == 36700639U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWaveX56, 0, 0, 9, -1, true);
          else if (this.chk_platform_for_wave1())
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_Music_Wave, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB22 && this.LedIdv4 == 28312031U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWaveX53, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB22 && this.LedIdv4 == 42992095U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SK6812_AudioWave, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB22 && this.LedIdv4 == 41943519U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWave, 0, 0, 9, -1, true);
          else if ((this.MB_Id == MBIdentify.MB22 || this.MB_Id == MBIdentify.MB23) && this.bWave1Support)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_Music_Wave, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB110)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWaveZ490, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB16 && (this.LedIdv4 == 42992095U || this.LedIdv4 == 45089247U))
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_TRX40, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB16 && this.LedIdv4 == 46137823U)
          {
            // This branch clears the parameters a second time before setting the TRX Master mode,
            // as the MB106 branch does below.
            this.coll97.ClearParameter(0, Idx:-1);
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_TRX_Master, 0, 0, 9, -1, true);
          }
          else if (this.MB_Id == MBIdentify.MB11 && this.LedIdv4 == 42992095U)
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_For_WRX80, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB107 && this.LedIdv4 == 36700639U)
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_TRX40_SP102, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB10 && this.LedIdv4 == 37749215U)
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_Z490s, 0, 0, 9, -1, true);
          else if (this.DeviceName.ToLower() == "x570 aorus xtreme")
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_For_X570_AX, 0, 0, 9, -1, true);
          else if (this.DeviceName.ToLower() == "z390 aorus xtreme waterforce")
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB_AW_ForX390_AX, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB106 && this.LedIdv4 == 24117727U)
          {
            this.coll97.ClearParameter(0, Idx:-1);
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_TRX_Master, 0, 0, 9, -1, true);
          }
          else
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_RGB, 0, 0, 9, -1, true);
          // The effect is already live from SetLedEffect, so the shared apply is skipped.
          this.bInAdvanced = true;
          do_apply = false;
          break;
        // Same flow as option 501 but it selects the paired second wave variants. The parsed JSON
        // is assigned to lstParam directly, not merged, and here the parameters are cleared before
        // the LEDs are switched off.
        case 502:
          if (this.sInfo != null && !string.IsNullOrEmpty(value:this.sInfo) && !string.IsNullOrWhiteSpace(value:this.sInfo))
            this.lstParam = (List<LEDParam>) Json_Fun.From_Json_String(jsStr:this.sInfo, jsType:typeof (List<LEDParam>));
          this.coll97.StopScnTasks();
          this.coll97.StopDigitalLedEffect();
          this.coll97.StopARGB20Tasks();
          this.coll97.disable_DLED_direct_control(HeadSel:SEL_DSTRIP.ALL);
          this.coll97.ClearParameter(0, Idx:-1);
          SpinWait.SpinUntil((Func<bool>) (() => false), 25);
          this.coll97.TurnOffLed(Index:-1);
          SpinWait.SpinUntil((Func<bool>) (() => false), 25);
          if (this.MB_Id == MBIdentify.MB31 && this.LedIdv4 == 40894943U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWavZ790HS2, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB27 && this.LedIdv4 == 306184671U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SK6812_AudioWavZ790, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB27 && this.LedIdv4 == 305136095U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWavZ790, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB24 && this.LedIdv4 == 39846367U)
            hr = this.coll97.SetLedEffect(LMode_8297.RGB_Audio_X570_XB55, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB24 && this.LedIdv4 == 22020575U)
            hr = this.coll97.SetLedEffect(LMode_8297.RGB_Audio_X570_XB54, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB111 && this.LedIdv4 == 36700639U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWaveX56HB, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB22 && this.LedIdv4 == 28312031U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWaveX53HB, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB22 && this.LedIdv4 == 42992095U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SK6812_AudioWavZ790HS, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB22 && this.LedIdv4 == 41943519U)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWavZ790HS, 0, 0, 9, -1, true);
          else if (this.chk_platform_for_wave2())
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_Music_Wave2, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB110)
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB20SP102_AudioWaveZ790_HB, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB16 && (this.LedIdv4 == 42992095U || this.LedIdv4 == 45089247U))
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_TRX40_HB, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB16 && this.LedIdv4 == 46137823U)
          {
            this.coll97.ClearParameter(0, Idx:-1);
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_TRX_Master_HB, 0, 0, 9, -1, true);
          }
          else if (this.MB_Id == MBIdentify.MB11 && this.LedIdv4 == 42992095U)
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_For_WRX80_HB, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB107 && this.LedIdv4 == 36700639U)
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_TRX40_SP102_HB, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB10 && this.LedIdv4 == 37749215U)
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_Z490s_HB, 0, 0, 9, -1, true);
          else if (this.DeviceName.ToLower() == "x570 aorus xtreme")
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_For_X570_AX_HB, 0, 0, 9, -1, true);
          else if (this.DeviceName.ToLower() == "z390 aorus xtreme waterforce")
            hr = this.coll97.SetLedEffect(LMode_8297.ARGB_AW_ForX390_AX_HB, 0, 0, 9, -1, true);
          else if (this.MB_Id == MBIdentify.MB106 && this.LedIdv4 == 24117727U)
          {
            this.coll97.ClearParameter(0, Idx:-1);
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_AW_TRX_Master_HB, 0, 0, 9, -1, true);
          }
          else
            hr = this.coll97.SetLedEffect(LMode_8297.RGB20_RGB_HB, 0, 0, 9, -1, true);
          this.bInAdvanced = true;
          do_apply = false;
          break;
        // Rainbow wave on the USB controller: the strip is turned off and cleared with 10 ms
        // waits, filled with a rainbow, then started with direction 0, the default speed 5,
        // brightness 8 and pal_speed -1. ARGB 2.0 tasks are not stopped here.
        case 503:
          this.coll97.StopScnTasks();
          this.coll97.StopDigitalLedEffect();
          this.coll97.disable_DLED_direct_control(HeadSel:SEL_DSTRIP.ALL);
          this.coll97.TurnOffLed(Index:-1);
          SpinWait.SpinUntil((Func<bool>) (() => false), 10);
          this.coll97.ClearParameter(0, Idx:-1);
          SpinWait.SpinUntil((Func<bool>) (() => false), 10);
          this.coll97.SetStripToRainbow();
          this.coll97.Start_SWaveMode1(dir:0, speed:speed, brightness:brightness, pal_speed:-1);
          this.bInAdvanced = true;
          do_apply = false;
          break;
        // IT8295 wave taking "speed,brightness" from sInfo: for "3,7" the comma is at index 1,
        // speed = int.Parse("3") = 3 and brightness = int.Parse("7") = 7. Without a comma the
        // defaults 5 and 8 are used, and nothing happens when mcu8295 is null. bAllWave chooses
        // AllWave over Wave.
        case 504:
          if (this.mcu8295 != null)
          {
            commaIdx = this.sInfo.IndexOf(',');
            if (commaIdx != -1)
            {
              speed = int.Parse(this.sInfo.Substring(0, commaIdx));
              brightness = int.Parse(this.sInfo.Substring(commaIdx + 1));
            }
            if (this.bAllWave)
              hr = (uint) this.mcu8295.SetLedEffect(LMode_8295.AllWave, -1, speed, brightness, false);
            else
              hr = (uint) this.mcu8295.SetLedEffect(LMode_8295.Wave, -1, speed, brightness, false);
          }
          break;
        default:
          return RGB_Motherboard.E_FAIL;
      }
      // Shared apply for every LED (Idx -1). The USB and MixType1 branches honour do_apply. The
      // IT8295 branch does not check it, so ApplySetting runs after any option whenever bUseIT8295
      // is set and neither earlier branch was taken.
      if (this.bCtrlFromUsb & do_apply)
      {
        hr = this.coll97.Apply(Idx:-1);
        this.coll97.ApplyArgb20Eff();
      }
      else if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.MixType1 & do_apply)
      {
        this.mixCtrlObj.Apply(Idx:-1);
        this.mixCtrlObj.ApplyArgb20Eff();
      }
      else if (this.bUseIT8295)
        this.mcu8295.ApplySetting(Idx:-1);
      return RGB_Motherboard.SUCCEEDED(hr:hr);
    }

    /// <summary>
    /// On boards with wave1 support the option 501 music-wave effect is re-applied. Otherwise the
    /// defRgbEff parameter list is sent and applied on coll97 without checking bCtrlFromUsb.
    /// </summary>
    public void Free()
    {
      if (this.bWave1Support)
      {
        this.Apply(Option:501);
        return;
      }
      this.coll97.AdvnacedSetMode4(this.defRgbEff, this.iSpecial);
      this.coll97.Apply(Idx:-1);
    }

    /// <summary>
    /// Returns the stored iPinCfg unchanged.
    /// </summary>
    public void GetPinConfiguration(out int pinCfg) => pinCfg = this.iPinCfg;

    /// <summary>
    /// Turns a header into a calibration division number (calib_div) for the active controller and
    /// sets the controller up to show colours on it. Headers not listed for that controller, or an
    /// unknown cor_type, return E_FAIL. Only the IT8295 path sets the result from a call status;
    /// the other paths return 0. The IT8295 check comes first here, while the CorrectionStep
    /// methods test bCtrlFromUsb first.
    /// </summary>
    public int PrepareCorrection(StripLight strip)
    {
      int result = 0;
      int calib_div = -1;
      uint hr = 0;
      if (this.bUseIT8295)
      {
        // On the IT8295, F1 and F2 share division 4, B1 is 7 and B2 is 8.
        switch (strip)
        {
          case StripLight.StripLight_F1_Header:
          case StripLight.StripLight_F2_Header:
            calib_div = 4;
            break;
          case StripLight.StripLight_B1_Header:
            calib_div = 7;
            break;
          case StripLight.StripLight_B2_Header:
            calib_div = 8;
            break;
          default:
            return RGB_Motherboard.E_FAIL;
        }
        // All LEDs are set to colour 0 before switching divisions, so only the header being
        // calibrated lights during the colour steps. With a null mcu8295 nothing is sent and 0 is
        // returned.
        if (this.mcu8295 != null)
        {
          this.SetAllLedColor(clr:0U);
          this.mcu8295.SetCalibrationDivis(iDiv:calib_div);
          hr = this.mcu8295.Set_RGBStripLight_PinDefine(Index:0);
          result = RGB_Motherboard.SUCCEEDED(hr:hr);
        }
      }
      else if (this.bCtrlFromUsb)
      {
        // cor_type selects the header-to-division table. For example, cor_type 3 maps B2 to 6,
        // while cor_type 2 maps both B1 and B2 to 5.
        switch (this.cor_type)
        {
          case 2:
            switch (strip)
            {
              case StripLight.StripLight_F1_Header:
              case StripLight.StripLight_F2_Header:
                calib_div = 4;
                break;
              case StripLight.StripLight_B1_Header:
              case StripLight.StripLight_B2_Header:
                calib_div = 5;
                break;
              default:
                return RGB_Motherboard.E_FAIL;
            }
            break;
          case 3:
            switch (strip)
            {
              case StripLight.StripLight_F1_Header:
              case StripLight.StripLight_F2_Header:
                calib_div = 4;
                break;
              case StripLight.StripLight_B1_Header:
                calib_div = 5;
                break;
              case StripLight.StripLight_B2_Header:
                calib_div = 6;
                break;
              default:
                return RGB_Motherboard.E_FAIL;
            }
            break;
          case 4:
            switch (strip)
            {
              case StripLight.StripLight_F1_Header:
                calib_div = 1;
                break;
              case StripLight.StripLight_F2_Header:
                calib_div = 4;
                break;
              case StripLight.StripLight_B1_Header:
                calib_div = 5;
                break;
              case StripLight.StripLight_B2_Header:
                calib_div = 6;
                break;
              default:
                return RGB_Motherboard.E_FAIL;
            }
            break;
          case 5:
            switch (strip)
            {
              case StripLight.StripLight_F1_Header:
                calib_div = 1;
                break;
              case StripLight.StripLight_F2_Header:
                calib_div = 4;
                break;
              case StripLight.StripLight_F1_CPU_Header:
                calib_div = 3;
                break;
              case StripLight.StripLight_B1_Header:
                // With cor_type 5, B1 and B2 use divisions 2 and 3 under MixType1 or IT82950
                // control, and 5 and 6 otherwise.
                if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.MixType1 || this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.IT82950)
                {
                  calib_div = 2;
                  break;
                }
                calib_div = 5;
                break;
              case StripLight.StripLight_B2_Header:
                if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.MixType1 || this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.IT82950)
                {
                  calib_div = 3;
                  break;
                }
                calib_div = 6;
                break;
              case StripLight.StripLight_B3_Header:
                calib_div = 7;
                break;
              case StripLight.StripLight_SDLED_Header:
                calib_div = 8;
                break;
              case StripLight.StripLight_SDLED2_Header:
                calib_div = 9;
                break;
              default:
                return RGB_Motherboard.E_FAIL;
            }
            break;
          default:
            return RGB_Motherboard.E_FAIL;
        }
        // Existing parameters are cleared before the division and pin define are set, so old
        // effects do not mix with the calibration colours.
        this.coll97.ClearParameter(0, Idx:-1);
        this.coll97.SetCalibrationDivis(div:calib_div);
        this.coll97.SetStripPinDefine(Index:0);
      }
      else if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.MixType1)
      {
        // MixType1 supports only the B1 (5) and B2 (6) headers.
        switch (strip)
        {
          case StripLight.StripLight_B1_Header:
            calib_div = 5;
            break;
          case StripLight.StripLight_B2_Header:
            calib_div = 6;
            break;
          default:
            return RGB_Motherboard.E_FAIL;
        }
        this.mixCtrlObj.ClearParameter(Index:0);
        this.mixCtrlObj.SetCalibrationDivis(div:calib_div);
        this.mixCtrlObj.SetStripPinDefine(Index:0);
      }
      else if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.IT86xx_ARGB)
      {
        // The IT86xx path keeps the zone in it86xx_calib_zone for it86xx_CalibrateShowColor and
        // calls Adjust_IT86xx_RGB_ARGB through dynamic, so the method is bound at run time through
        // the Microsoft.CSharp binder rather than checked at compile time.
        switch (strip)
        {
          case StripLight.StripLight_B1_Header:
            this.it86xx_calib_zone = 0;
            this.assLedIoControl.Adjust_IT86xx_RGB_ARGB(0, 0);
            break;
          case StripLight.StripLight_B2_Header:
            this.it86xx_calib_zone = 1;
            this.assLedIoControl.Adjust_IT86xx_RGB_ARGB(1, 0);
            break;
          default:
            return RGB_Motherboard.E_FAIL;
        }
      }
      return result;
    }

    /// <summary>
    /// Shows red for the first calibration step; nothing happens unless bCorr is set. The back end
    /// is chosen in the order USB, MixType1, IT86xx, then IT8295.
    /// </summary>
    public void CorrectionStep1()
    {
      if (!this.bCorr)
        return;
      if (this.bCtrlFromUsb)
        this.coll97.CalibrateShowColor(clr:Color.Red);
      else if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.MixType1)
        this.mixCtrlObj.CalibrateShowColor(clr:Color.Red);
      else if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.IT86xx_ARGB)
      {
        // Resets the three stored IT86xx calibration values at the start of a round; Steps 2 and 3
        // do not reset them, so Step 1 must run first.
        Array.Clear((Array) this.it86xx_calib_val, 0, 3);
        this.it86xx_CalibrateShowColor(clr:Color.Red);
      }
      else
      {
        if (!this.bUseIT8295)
          return;
        this.mcu8295.CalibrateShowColor(clr:Color.Red);
      }
    }

    /// <summary>
    /// Second step, showing green with the same gate and back-end order as CorrectionStep1.
    /// </summary>
    public void CorrectionStep2()
    {
      if (!this.bCorr)
        return;
      if (this.bCtrlFromUsb)
        this.coll97.CalibrateShowColor(clr:Color.Green);
      else if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.MixType1)
        this.mixCtrlObj.CalibrateShowColor(clr:Color.Green);
      else if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.IT86xx_ARGB)
        this.it86xx_CalibrateShowColor(clr:Color.Green);
      else
      {
        if (!this.bUseIT8295)
          return;
        this.mcu8295.CalibrateShowColor(clr:Color.Green);
      }
    }

    /// <summary>
    /// Third and final step, showing blue; with none of the back-end flags set it returns without
    /// doing anything.
    /// </summary>
    public void CorrectionStep3()
    {
      if (!this.bCorr)
        return;
      if (this.bCtrlFromUsb)
        this.coll97.CalibrateShowColor(clr:Color.Blue);
      else if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.MixType1)
        this.mixCtrlObj.CalibrateShowColor(clr:Color.Blue);
      else if (this.LedCtrlBy == RGB_Motherboard.LED_CTRL_BY.IT86xx_ARGB)
        this.it86xx_CalibrateShowColor(clr:Color.Blue);
      else
      {
        if (!this.bUseIT8295)
          return;
        this.mcu8295.CalibrateShowColor(clr:Color.Blue);
      }
    }
  }
}
