/*
 * These settings describe a simulated plant: static gain, delay, dead zone, initial PV, an
 * integrating flag, and optional chains of second-order oscillators, first-order leads and
 * first-order lags. CopyFrom builds new arrays and new oscillator objects instead of sharing the
 * source's references. A simulator holding the copy is therefore not changed by later edits to the
 * caller's settings object.
 */
namespace ZendaRio.JY.ControlSystems.PID
{
    public class PlantSettings
    {
        public double InitialProcessVariable { get; set; }
        /// <summary>
        /// The simulator's DeadZone takes the absolute value of this width. With the default 0.1,
        /// plant inputs between -0.1 and 0.1 produce zero.
        /// </summary>
        public double DeadZone { get; set; } = 0.1;
        public double Kstatic { get; set; } = 1.0;
        public double Tdelay { get; set; }
        public bool Integrate { get; set; }
        /// <summary>
        /// A null or empty array means the simulator builds no elements of that kind. Each array
        /// element becomes one stage, applied in array order.
        /// </summary>
        public SecondOrderOscillatorSettings[] SecondOrderOscillators { get; set; }
        public double[] FirstOrderLeadTimes { get; set; }
        public double[] FirstOrderLagTimes { get; set; }

        /// <summary>
        /// Copy a PlantSettings class to this one
        /// </summary>
        public void CopyFrom(PlantSettings sourceSettings)
        {
            // Scalars are assigned directly. A null sourceSettings throws NullReferenceException
            // on this first access.
            InitialProcessVariable = sourceSettings.InitialProcessVariable;
            DeadZone = sourceSettings.DeadZone;
            Kstatic = sourceSettings.Kstatic;
            Tdelay = sourceSettings.Tdelay;
            Integrate = sourceSettings.Integrate;

            if (sourceSettings.SecondOrderOscillators != null)
            {
                // A new SecondOrderOscillatorSettings is created for each entry, so T and Zeta
                // edits on the source do not reach this copy.
                SecondOrderOscillators = new SecondOrderOscillatorSettings[sourceSettings.SecondOrderOscillators.Length];
                for (int ctr = 0; ctr < sourceSettings.SecondOrderOscillators.Length; ctr++)
                {
                    SecondOrderOscillators[ctr] = new SecondOrderOscillatorSettings();
                    SecondOrderOscillators[ctr].T = sourceSettings.SecondOrderOscillators[ctr].T;
                    SecondOrderOscillators[ctr].Zeta = sourceSettings.SecondOrderOscillators[ctr].Zeta;
                }
            }
            else
            {
                SecondOrderOscillators = null;
            }

            // Null is carried over as null, and an empty array is copied as a new empty array.
            if (sourceSettings.FirstOrderLeadTimes != null)
            {
                FirstOrderLeadTimes = new double[sourceSettings.FirstOrderLeadTimes.Length];
                for (int ctr = 0; ctr < sourceSettings.FirstOrderLeadTimes.Length; ctr++)
                {
                    FirstOrderLeadTimes[ctr] = sourceSettings.FirstOrderLeadTimes[ctr];
                }
            }
            else
            {
                FirstOrderLeadTimes = null;
            }

            if (sourceSettings.FirstOrderLagTimes != null)
            {
                FirstOrderLagTimes = new double[sourceSettings.FirstOrderLagTimes.Length];
                for (int ctr = 0; ctr < sourceSettings.FirstOrderLagTimes.Length; ctr++)
                {
                    FirstOrderLagTimes[ctr] = sourceSettings.FirstOrderLagTimes[ctr];
                }
            }
            else
            {
                FirstOrderLagTimes = null;
            }
        }
    }

    public class SecondOrderOscillatorSettings
    {
        public double T { get; set; } = 1.0;
        public double Zeta { get; set; } = 1.0;
    }
}
