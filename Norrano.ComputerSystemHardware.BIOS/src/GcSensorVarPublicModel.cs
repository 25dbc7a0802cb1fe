/*
 * Defines the enums and small classes that the fan service exchanges with callers in place of raw
 * firmware bytes. PresetData fills its curve points through FanConfig.CreateDefaultCurvePoints.
 * ValidationResult collects error strings, which the service joins into one exception message when
 * a write is rejected.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.BIOS.SensorVariable
{
    /// <summary>
    /// Identifies the fan control zone that the SVR structure exposes separately.
    /// </summary>
    public enum FanZone
    {
        /// <summary>
        /// ValidateAvailableFanIndex compares only against Cpu; every other value, including
        /// System, is checked against SysFanNum.
        /// </summary>
        Cpu = 0,
        System = 1,
    }

    /// <summary>
    /// High-level curve semantics that can be represented by the BIOS block.
    /// </summary>
    public enum CurveMode
    {
        Slope = 0,
        Stair = 1,
    }

    /// <summary>
    /// User-facing fan control preset stored by the CpuSmrtFanMode and SysSmrtFanMode arrays.
    /// </summary>
    public enum PresetMode
    {
        Normal = 0,
        Silent = 1,
        FullSpeed = 2,
    }

    /// <summary>
    /// Raw high-level fan mode values stored by CpuSmrtFanMode[0] and CpuSmrtFanMode[1].
    /// </summary>
    public enum FanControlMode
    {
        Auto = 0,
        Voltage = 1,
        Pwm = 2,
    }

    /// <summary>
    /// Raw per-fan Ctrl values stored in each SMARTFAN_DATA block.
    /// </summary>
    public enum FanCtrlMode
    {
        Normal = 0,
        Silent = 1,
        Manual = 2,
        FullSpeed = 3,
    }

    /// <summary>
    /// One self-contained fan mode preset.
    /// </summary>
    public sealed class PresetData
    {
        /// <summary>
        /// Initializes a new instance with public SVR defaults.
        /// </summary>
        public PresetData()
        {
            // Filling CurvePoints here means a new preset never starts with a null list, although
            // the public setter can still replace it with null afterwards.
            CurvePoints = FanConfig.CreateDefaultCurvePoints();
        }

        /// <summary>
        /// Gets or sets the preset off temperature.
        /// </summary>
        public byte OffTemp { get; set; }

        /// <summary>
        /// Gets or sets the preset start temperature.
        /// </summary>
        public byte StartTemp { get; set; }

        /// <summary>
        /// Gets or sets the preset full-speed temperature.
        /// </summary>
        public byte FullSpeedTemp { get; set; }

        /// <summary>
        /// Gets or sets the preset start PWM.
        /// </summary>
        public byte StartPwm { get; set; }

        /// <summary>
        /// Gets or sets the preset first segment slope.
        /// </summary>
        public ushort Slope { get; set; }

        /// <summary>
        /// Gets or sets the nine preset-owned user-facing SVR points.
        /// The first point is authoritative and the rest are optional segments.
        /// </summary>
        public IList<CurvePoint> CurvePoints { get; set; }
    }

    /// <summary>
    /// Stores a local public-model validation result.
    /// </summary>
    public sealed class ValidationResult
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public ValidationResult()
        {
            // Errors starts empty, so a fresh result reports valid until the first error is added.
            Errors = new List<string>();
        }

        /// <summary>
        /// Gets whether the validation succeeded.
        /// </summary>
        public bool IsValid
        {
            // Validity is recomputed from the list on every read rather than stored. A message
            // added directly through the mutable Errors list therefore also makes the result
            // invalid.
            get { return Errors.Count == 0; }
        }

        /// <summary>
        /// Gets the collected validation errors.
        /// </summary>
        public IList<string> Errors { get; private set; }

        /// <summary>
        /// Adds a validation error.
        /// </summary>
        public void AddError(string message)
        {
            // Duplicate messages are kept, and each one appears in the text that WriteFanConfig
            // joins into its exception.
            Errors.Add(message);
        }
    }
}
