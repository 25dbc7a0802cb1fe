/*
 * Public-model fan config that GcSensorMapper reads from and writes into one SMARTFAN_DATA block
 * (plus the fan's Stop and CurveMode bytes), and the A-I curve point record it carries.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.BIOS.SensorVariable
{
    /// <summary>
    /// One A-I SVR curve point: start temperature, start PWM and slope.
    /// </summary>
    public sealed class CurvePoint
    {
        public byte StartTemp { get; set; }
        public byte StartPwm { get; set; }
        public ushort Slope { get; set; }
    }

    /// <summary>
    /// Public-model configuration of one fan.
    /// </summary>
    public sealed class FanConfig
    {
        public FanConfig()
        {
            CurvePoints = CreateDefaultCurvePoints();
        }

        public FanCtrlMode Ctrl { get; set; }
        public byte OffTemp { get; set; }
        public byte StartTemp { get; set; }
        public byte FullSpeedTemp { get; set; }
        public byte StartPwm { get; set; }
        public ushort Slope { get; set; }
        public byte TempDelta { get; set; }
        public byte TempIn { get; set; }
        public bool Stop { get; set; }
        public CurveMode CurveMode { get; set; }

        /// <summary>
        /// Gets or sets the nine A-I points.
        /// </summary>
        public IList<CurvePoint> CurvePoints { get; set; }

        /// <summary>
        /// Creates the nine A-I points with zero defaults.
        /// </summary>
        public static IList<CurvePoint> CreateDefaultCurvePoints()
        {
            var points = new List<CurvePoint>();
            for (int i = 0; i < SensorVariableLayout.CurvePointCount; i++)
            {
                points.Add(new CurvePoint());
            }

            return points;
        }
    }
}
