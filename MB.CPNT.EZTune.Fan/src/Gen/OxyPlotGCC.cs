// Minimal chart controls for the fan preview (Norrano.OxyPlotGCC is not on NuGet; OxyPlot.Wpf is not in the package list).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.Globalization.Temperature;
using Norrano.OxyPlotGCC.Panel;

namespace Norrano.OxyPlotGCC.Panel
{
    public class WorkloadTemperaturePair
    {
        public WorkloadTemperaturePair(double workload, double temperature) { Workload = workload; Temperature = temperature; }
        public double Workload { get; set; }
        public double Temperature { get; set; }
    }

    public static class WorkloadTemperaturePairConverter
    {
        public static void To(FanConfigMode mode, SmartFanDataPointSet source, bool sort, ref List<WorkloadTemperaturePair> pairs)
        {
            IEnumerable<DataPoint> points = source.DataPoints;
            if (sort) points = points.OrderBy(p => p.X);
            foreach (var p in points) pairs.Add(new WorkloadTemperaturePair(p.Y, p.X));
        }
    }
}

namespace Norrano.OxyPlotGCC.Fan
{
    public class FanLinePlotModel : UserControl
    {
        protected List<WorkloadTemperaturePair> m_pairs = new List<WorkloadTemperaturePair>();
        public TemperatureUnits TemperatureUnit { get; set; } = TemperatureUnits.Celsius;
        public double TemperatureValue { get; set; }
        public virtual double WorkloadValue
        {
            get
            {
                if (m_pairs.Count == 0) return 0;
                var t = TemperatureValue;
                if (t <= m_pairs[0].Temperature) return m_pairs[0].Workload;
                for (int i = 1; i < m_pairs.Count; ++i)
                {
                    var a = m_pairs[i - 1]; var b = m_pairs[i];
                    if (t <= b.Temperature)
                        return b.Temperature == a.Temperature ? b.Workload : a.Workload + (b.Workload - a.Workload) * (t - a.Temperature) / (b.Temperature - a.Temperature);
                }
                return m_pairs[m_pairs.Count - 1].Workload;
            }
        }
        public void Setup(List<WorkloadTemperaturePair> pairs, int step, bool refresh) { m_pairs = new List<WorkloadTemperaturePair>(pairs); }
    }

    public class FanStairStepPlotModel : FanLinePlotModel
    {
        public override double WorkloadValue
        {
            get { var p = m_pairs.LastOrDefault(x => x.Temperature <= TemperatureValue) ?? m_pairs.FirstOrDefault(); return p == null ? 0 : p.Workload; }
        }
    }
}
