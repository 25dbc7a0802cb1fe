/*
 * Wraps BiosSensorManager to give callers typed access to one fan's configuration at a time. Every
 * property and read goes back to the firmware through ReadRaw, so nothing is cached and each call
 * costs a full block read. WriteFanConfig first validates the config. It then reads the current
 * block, checks the fan index against the board's reported count, overlays the one fan through
 * GcSensorMapper and writes the whole block back, so all other fields keep the values just read.
 * Lower-layer failures surface as InvalidOperationException carrying the manager's message.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.SensorVariable
{
    /// <summary>
    /// High-level service wrapper around the typed BiosSensorManager implementation.
    /// </summary>
    public sealed class GcSensorVar2Service
    {
        /// <summary>
        /// One manager instance serves every call; readonly keeps it from being swapped after
        /// construction.
        /// </summary>
        private readonly BiosSensorManager _biosSensorManager;

        /// <summary>
        /// Initializes the service.
        /// </summary>
        public GcSensorVar2Service()
            : this(new BiosSensorManager())
        {
        }

        /// <summary>
        /// Initializes the service with a specific device implementation.
        /// </summary>
        /// <param name="biosSensorManager">The low-level SensorVariable manager.</param>
        public GcSensorVar2Service(BiosSensorManager biosSensorManager)
        {
            // Rejecting null here means a missing manager fails at construction rather than at the
            // first firmware access.
            if (biosSensorManager == null)
            {
                throw new ArgumentNullException("biosSensorManager");
            }

            _biosSensorManager = biosSensorManager;
        }

        /// <summary>
        /// Gets the SVR version reported by the BIOS.
        /// </summary>
        public int Version
        {
            // Each of these properties reads the whole block again, so reading Version,
            // CpuFanCount and SystemFanCount in a row performs three reads.
            get { return ReadRaw().Version; }
        }

        /// <summary>
        /// Gets the number of CPU fans reported by the BIOS.
        /// </summary>
        public int CpuFanCount
        {
            get { return ReadRaw().CPUFanNum; }
        }

        /// <summary>
        /// Gets the number of system fans reported by the BIOS.
        /// </summary>
        public int SystemFanCount
        {
            get { return ReadRaw().SysFanNum; }
        }

        /// <summary>
        /// Reads one public-model fan config from the BIOS.
        /// </summary>
        /// <param name="zone">Whether to read a CPU or system fan.</param>
        /// <param name="fanIndex">The 1-based fan index.</param>
        /// <returns>The public-model fan config.</returns>
        public FanConfig ReadFanConfig(FanZone zone, int fanIndex)
        {
            GcSensorSetupData data = ReadRaw();
            // The index is checked against the count from this same read. A fan the board reports
            // as absent throws here, even though its block exists in the struct.
            ValidateAvailableFanIndex(data, zone, fanIndex);
            return GcSensorMapper.ToFanConfig(data, zone, fanIndex);
        }

        /// <summary>
        /// Writes one public-model fan config to the BIOS.
        /// </summary>
        /// <param name="zone">Whether to write a CPU or system fan.</param>
        /// <param name="fanIndex">The 1-based fan index.</param>
        /// <param name="config">The public-model fan config.</param>
        public void WriteFanConfig(FanZone zone, int fanIndex, FanConfig config)
        {
            // Validation happens before any firmware access, so a bad config causes no I/O. All of
            // its errors are joined with "; " into one ArgumentException message.
            ValidationResult validationResult = Validate(config);
            if (!validationResult.IsValid)
            {
                throw new ArgumentException(string.Join("; ", validationResult.Errors), "config");
            }

            // The block is read fresh, so every field except the target fan is written back
            // exactly as the firmware just reported it.
            GcSensorSetupData data = ReadRaw();
            ValidateAvailableFanIndex(data, zone, fanIndex);
            // GcSensorSetupData is a struct, so it is passed by ref for the mapper to edit this
            // local copy in place; a by-value pass would discard the edits.
            GcSensorMapper.ApplyFanConfig(ref data, zone, fanIndex, config);

            string errorMessage;
            if (!_biosSensorManager.WriteSensorSettings(ref data, out errorMessage))
            {
                throw new InvalidOperationException(errorMessage);
            }
        }

        /// <summary>
        /// Validates a public-model fan config using the BIOS SV rules.
        /// </summary>
        /// <param name="config">The config to validate.</param>
        /// <returns>The validation result.</returns>
        public ValidationResult Validate(FanConfig config)
        {
            return GcSensorMapper.Validate(config);
        }

        /// <summary>
        /// Reads the full BIOS block and performs best-effort SVR normalization through the lower layer.
        /// </summary>
        /// <returns>The raw BIOS payload structure.</returns>
        public GcSensorSetupData ReadRaw()
        {
            string errorMessage;
            GcSensorSetupData data;
            // On failure, the manager's error text becomes the exception message, and no partial
            // data is returned.
            if (!_biosSensorManager.ReadSensorSettings(out data, out errorMessage))
            {
                throw new InvalidOperationException(errorMessage);
            }

            return data;
        }

        /// <summary>
        /// Writes the full BIOS block through the lower layer.
        /// </summary>
        /// <param name="data">The raw BIOS payload structure.</param>
        public void WriteRaw(GcSensorSetupData data)
        {
            // No validation or fan-count check runs here; the caller's struct goes to the lower
            // layer unchanged.
            string errorMessage;
            if (!_biosSensorManager.WriteSensorSettings(ref data, out errorMessage))
            {
                throw new InvalidOperationException(errorMessage);
            }
        }

        private static void ValidateAvailableFanIndex(GcSensorSetupData data, FanZone zone, int fanIndex)
        {
            // Any zone other than Cpu uses SysFanNum. Example: a SysFanNum of 3 accepts indices 1
            // to 3 and rejects 4, while a count of 0 rejects every index.
            int availableCount = zone == FanZone.Cpu ? data.CPUFanNum : data.SysFanNum;
            if (fanIndex < 1 || fanIndex > availableCount)
            {
                throw new ArgumentOutOfRangeException("fanIndex", "Fan index exceeds the platform-reported fan count.");
            }
        }
    }
}
