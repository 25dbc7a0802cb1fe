/*
 * Runs one background scene task per lighting zone and lets another caller stop them all,
 * alongside small helpers for logging LED parameters, calibration colour and default effects. A
 * fire-and-forget launcher starts the runner, which loads scene data if needed, then under
 * iocSceneSync starts a task for each zone in lstIocRunScnZones, raises bIocSceneRunning and
 * blocks until all tasks end. The stop path clears the zone list, cancels cts3 while a run is
 * active and polls the flag until the runner clears it and disposes cts3.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using RgbCommon;
using RGBFusionIface = RGBFI;


namespace RgbMotherboard
{
    public partial class RGB_Motherboard : RGBFusionIface.IRGBDev, RGBFusionIface.ICorrection,
                                   RGBFusionIface.IDStripLight
    {

        //----------------------------------------------------

        struct SpecialCaseInfo
        {
            public int stMBid;
            public UInt64 stLid;
            public int case_no;

            /// <summary>
            /// Copies the three arguments into the fields unchanged.
            /// </summary>
            public SpecialCaseInfo(int _mbid_, UInt64 _stlid_, int _no_)
            {
                stMBid = _mbid_;
                stLid = _stlid_;
                case_no = _no_;
            }
        };


        /// <summary>
        /// Guards lstIocRunScnZones, bIocSceneRunning and cts3, which the runner and the stop
        /// method share.
        /// </summary>
        private readonly object iocSceneSync = new object();

        private void IocSceneTasks()
        {

            ConcurrentBag<Task> tasks2 = new ConcurrentBag<Task>();
            // A new token source is made for every run; the stop method only cancels it while
            // bIocSceneRunning is true.
            cts3  = new CancellationTokenSource();

            // Scene data is loaded on the first run, when the list is still empty.
            if (IocScenObj.lstScnData.Count == 0)
            {
                IocScenObj.LoadScenesData();
            }

            lock (iocSceneSync)
            {
                // With no zones the runner returns before raising the flag, so a stop call then
                // skips waiting.
                if (lstIocRunScnZones.Count == 0) return;

                foreach (var item in lstIocRunScnZones)
                {
                    // The local copy gives each lambda its own zone value rather than the loop
                    // variable.
                    int _zone = item;
                    // Passing the token means a task not yet started when cts3 is cancelled never
                    // runs and makes WaitAll throw.
                    Task task = Task.Factory.StartNew(() => IocScenesTask(_zone), cts3.Token);
                    tasks2.Add(task);
                }


                // Raised in the same lock as task creation, so the stop method sees either no run
                // or a run whose cts3 is ready to cancel.
                bIocSceneRunning = true;
            }
            // Blocks this background thread until every zone task ends; cancellation before a task
            // starts or a failing task makes WaitAll throw, which is caught so the flag reset and
            // dispose below still run.
            try
            {
                Task.WaitAll(tasks2.ToArray());
            }
            catch (AggregateException) { }
            // Clearing the flag and disposing under the lock keeps a concurrent stop call from
            // cancelling a disposed source.
            lock (iocSceneSync)
            {
                bIocSceneRunning = false;    //---- The WaitAll() can't add finally{} otherwise it will terminate 
                               //     the cancellation same as Task.WaitAny()
                               // ------------------------------------------------------------
                               // https://stackoverflow.com/questions/4238345/asynchronously-wait-for-taskt-to-complete-with-timeout

                cts3.Dispose(); cts3 = null;
            }
        }

        /// <summary>
        /// Returns at once; the runner waits for its zone tasks on its own pool thread.
        /// </summary>
        private void StartIocSceneTasks()
        {
            
            // https://stackoverflow.com/questions/9021527/using-task-for-fire-and-forget-without-waiting?rq=1
            Task.Factory.StartNew(() => IocSceneTasks() );
        }

        private void StopIocSceneTasks()
        {
            bool _running;
            lock (iocSceneSync)
            {
                // Clearing the zones means a later run returns early unless zones are added again.
                lstIocRunScnZones.Clear();
                // The flag is read under the lock so the wait below happens only if a run was
                // active when cancel was issued.
                _running = bIocSceneRunning;
                if (_running) cts3.Cancel();   //  let IocSceneTasks() return automatically
            }
            if (_running)
            {

                LogFile.wrLog("%%%%%%% [msg_207]: cts3.Cancel() is called %%%%%%%");

                // --------------------------------------------
                // can't use Task.WaitAny(tasks2.ToArray());
                // the tasks2 is local variable and cann't be seen.
                // the tasks2.WaitAny() is not supported.
                // Normally, it will run less than 1 sec.
                // --------------------------------------------
                while (bIocSceneRunning)
                {
                    // The always-false predicate makes each call simply wait 1000 ms, so stopping
                    // can take up to about a second after the flag drops.
                    SpinWait.SpinUntil(() => false, 1000);
                }

                LogFile.wrLog("[msg_206]: StopIocSceneTasks() is called, all SceneTask is stoped.");
            }
        }


        /// <summary>
        /// Maps a pattern to its log name: both colour-cycle variants become "ColorCycle",
        /// heartbeat, surrounding, immersion and any unlisted value become "Unknown", and the rest
        /// use the enum name.
        /// </summary>
        private string get_led_mode_str( PatternType _pt )
        {
            switch (_pt)
            {
                case PatternType.PATTERN_STATIC: return _pt.ToString();
                case PatternType.PATTERN_COLORCYCLE:
                case PatternType.PATTERN_COLORCYCLE_CYCLING: return "ColorCycle";
                case PatternType.PATTERN_COLORCYCLE_BREATHING: return _pt.ToString();
                case PatternType.PATTERN_WAVE: return _pt.ToString();
                
                case PatternType.PATTERN_MUSIC_BREATHING: return _pt.ToString();
                case PatternType.PATTERN_MUSIC_MARQUEE: return _pt.ToString();
                case PatternType.PATTERN_MUSIC_REFRESH: return _pt.ToString();
                case PatternType.PATTERN_MUSIC_SPECTRUM: return _pt.ToString();

                case PatternType.PATTERN_RANDOM: return _pt.ToString();
                case PatternType.PATTERN_MARQUEE: return _pt.ToString();
                case PatternType.PATTERN_REFRESH: return _pt.ToString();
                case PatternType.PATTERN_STAGGER: return _pt.ToString();

                case PatternType.PATTERN_SNAKE: return _pt.ToString();
                case PatternType.PATTERN_CRAWLINGSNAKE: return _pt.ToString();
                case PatternType.PATTERN_RUMMER: return _pt.ToString();
                case PatternType.PATTERN_MUSIC_COLORFULCRUSH: return _pt.ToString();


                case PatternType.PATTERN_BREATHING:
                case PatternType.PATTERN_BREATHING__CYCLING: return _pt.ToString();
                case PatternType.PATTERN_COMET: return _pt.ToString();
                case PatternType.PATTERN_SCENE: return _pt.ToString();
                 
                case PatternType.PATTERN_HEARTBEAT:  
                case PatternType.PATTERN_SURROUNDING: 
                case PatternType.PATTERN_IMMERSION:
                default:
                    return "Unknown";
            }
        }

        private void Dump_lstLedParam()
        {
            if (lstParam.Count < 1) return;

            for (int i = 0; i < lstParam.Count; i++)
            {
                // A mode value with no named case logs as "Unknown", but its raw number is still
                // printed as the last field.
                string msex = get_led_mode_str( (PatternType)lstParam[i].ledMode );

                // The colour prints as eight hex digits, so 0xFFFF0000 appears as "FFFF0000".
                string msg = string.Format("lstLedParm[{0}].ledMode = {1}, color= {2}, spLv= {3}, briLv= {4}, ledMode = {5}", 
                                            i, msex, lstParam[i].ledColor0.ToString("X8"),
                                             lstParam[i].spLv, lstParam[i].briLv, lstParam[i].ledMode);
                LogFile.wrLog("[msg_584]: " + msg);
            }
        }

        //-----------------------------------------------------
        // For Calibration only
        // Before set the show_color leds to 0 first.
        //
        private void it86xx_CalibrateShowColor(Color _color)
        {

            // Drives the calibration zone with a static pattern in the given ARGB colour; the
            // return code is ignored.
            int _ret = assLedIoControl.Set_IT86xx_LedMode_ARGB(it86xx_calib_zone, (int)PatternType.PATTERN_STATIC, _color.ToArgb());
        }


        private void InitDefaultRgbEff()
        {
            //------------------------------------
            if (lstRgbZoneInfos.Count == 0) return;


            // Appends one colour-cycle effect with brightness and speed level 4 per zone, without
            // clearing defRgbEff first, so a second call doubles the entries.
            foreach (var item in lstRgbZoneInfos)
            {
                LEDParam _ledpm = new LEDParam();
                _ledpm.ledMode = (int)PatternType.PATTERN_COLORCYCLE_CYCLING;
                _ledpm.briLv = 4;
                _ledpm.spLv = 4;
                defRgbEff.Add(_ledpm);
            }
        }


    }



}
