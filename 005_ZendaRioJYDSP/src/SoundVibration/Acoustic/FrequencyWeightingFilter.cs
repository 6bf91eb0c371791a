using ZendaRio.JY.ArrayUtility;
using ZendaRio.JY.DSP.Utility.Filter1D;
using System;
using System.Numerics;

namespace ZendaRio.JY.DSP.SoundVibration.Acoustic
{
    public class FrequencyWeightingFilter
    {
        double[,] aWeightingSOS;
        double aWeightingGain;
        double[,] cWeightingSOS;
        double cWeightingGain;
        double[,] bWeightingSOS;
        double bWeightingGain;

        public double SampleRate { get; private set; }
        public FrequencyWeightingType WeightingType { private get; set; }

        public FrequencyWeightingFilter(double sampleRate = 51200)
        {
            SampleRate = sampleRate;

            //初始化滤波器系数
            WeightingType = FrequencyWeightingType.A;

            //滤波器参数
            double f1 = 20.6;
            double f2 = 107.7;
            double f3 = 737.9;
            double f4 = 12194;
            double f5 = 158.5;
            double f1_w = f1 * 2 * Math.PI;
            double f2_w = f2 * 2 * Math.PI;
            double f3_w = f3 * 2 * Math.PI;
            double f4_w = f4 * 2 * Math.PI;
            double f5_w = f5 * 2 * Math.PI;
            //A计权
            Complex[] az1 = new Complex[] { 0, 0, 0, 0 };

            Complex[] ap1 = new Complex[] 
            {
                -f1_w, -f1_w, -f2_w, -f3_w, -f4_w, -f4_w
            };

            // Evaluation point is s = j·2π·1000, so each gain w0 is the analog response magnitude
            // at 1 kHz. The loop names are swapped: `den` multiplies the zeros and `num` the
            // poles, so num/den is the reciprocal that normalises the gain.
            Complex j_w = new Complex( 0, 2 * Math.PI) * 1000;
            Complex den = 1;
            foreach (var z in az1)
            {
                den = den * (j_w - z);
            }
            Complex num = 1;
            foreach (var p in ap1)
            {

                num = num * (j_w - p);
            }

            Complex tf = num / den;
            double w0 = tf.Magnitude;

            //C计权
            Complex[] az_a = new Complex[]
            {
                0, 0
            };

            Complex[] ap_a = new Complex[]
            {
                -f1_w, -f1_w, -f4_w, -f4_w
            };

            den = 1;
            foreach (var z in az_a)
            {
                den = den * (j_w - z);
            }
            num = 1;
            foreach (var p in ap_a)
            {
                num = num * (j_w - p);
            }

            tf = num / den;
            double w0_a = tf.Magnitude;
            //B计权
            Complex[] az_c = new Complex[]
            {
                0, 0, 0
            };

            Complex[] ap_c = new Complex[]
            {
                -f1_w, -f1_w, -f5_w, -f4_w, -f4_w
            };

            den = 1;
            foreach (var z in az_c)
            {
                den = den * (j_w - z);
            }
            num = 1;
            foreach (var p in ap_c)
            {
                num = num * (j_w - p);
            }

            tf = num / den;
            double w0_c = tf.Magnitude;

            (Complex[] az, Complex[] ap, double zpkGain) =
                IIRDesign.Bilinear(az1, ap1, w0, sampleRate);

            (Complex[] az_xx, Complex[] ap_xx, double zpkGain_xx) =
                IIRDesign.Bilinear(az_a, ap_a, w0_a, sampleRate);

            (Complex[] az_c_xx, Complex[] ap_c_xx, double zpkGain_c_xx) =
                IIRDesign.Bilinear(az_c, ap_c, w0_c, sampleRate);

            (double[] b1, double[] a1) = IIRDesign.zpk2tf(az, ap, zpkGain);
            (double[] b_xx, double[] a_xx) = IIRDesign.zpk2tf(az_xx, ap_xx, zpkGain_xx);
            (double[] b_xx_c, double[] a_xx_c) = IIRDesign.zpk2tf(az_c_xx, ap_c_xx, zpkGain_c_xx);

            (AWeightingBodeMag, AWeightingBodePhase, AWeightingBodeFreq) = IIRAnalysis.Bode(b1, a1, sampleRate, 4096);
            (CWeightingBodeMag, CWeightingBodePhase, CWeightingBodeFreq) = IIRAnalysis.Bode(b_xx, a_xx, sampleRate, 4096);
            (BWeightingBodeMag, BWeightingBodePhase, BWeightingBodeFreq) = IIRAnalysis.Bode(b_xx_c, a_xx_c, sampleRate, 4096);

            (double[,] sosa, double gaina) = IIRDesign.zpk2sos(az, ap, zpkGain, false);
            aWeightingSOS = sosa;
            aWeightingGain = gaina;
            (double[,] sosc, double gainc) = IIRDesign.zpk2sos(az_xx, ap_xx, zpkGain_xx, false);
            cWeightingSOS = sosc;
            cWeightingGain = gainc;
            (double[,] sosb, double gainb) = IIRDesign.zpk2sos(az_c_xx, ap_c_xx, zpkGain_c_xx, false);
            bWeightingSOS = sosb;
            bWeightingGain = gainb;
        }

        /// <summary>
        /// This stays null until Config runs, and SetChannelSensitivities, Process and ResetProcess
        /// all depend on it.
        /// </summary>
        FrequencyWeightingFilter.Processor[] _processors;

        public double[] AWeightingBodeMag { get; private set; }
        public double[] AWeightingBodePhase { get; private set; }
        public double[] AWeightingBodeFreq { get; private set; }
        public double[] CWeightingBodeMag { get; private set; }
        public double[] CWeightingBodePhase { get; private set; }
        public double[] CWeightingBodeFreq { get; private set; }
        public double[] BWeightingBodeMag { get; private set; }
        public double[] BWeightingBodePhase { get; private set; }
        public double[] BWeightingBodeFreq { get; private set; }

        public void Config(int numOfChannels, FrequencyWeightingType weightingType)
        {
            _processors = new Processor[numOfChannels]; 
            for (int i = 0; i < numOfChannels; i++)
            {
                switch (weightingType)
                {
                    case FrequencyWeightingType.A:
                        _processors[i] = new Processor(aWeightingSOS, aWeightingGain);
                        break;
                    case FrequencyWeightingType.C:
                        _processors[i] = new Processor(cWeightingSOS, cWeightingGain);
                        break;
                    case FrequencyWeightingType.B:
                        _processors[i] = new Processor(bWeightingSOS, bWeightingGain);
                        break;
                    default:
                        _processors[i] = new Processor(null, 1);
                        break;
                }
            }
        }

        public void SetChannelSensitivities(double[] sensitivities)
        {
            for (int i = 0; i < _processors.Length; i++)
            {
                // The sensitivities array must be at least as long as the configured channel
                // count.
                _processors[i].SetGain(sensitivities[i]);
            }
        }
        public void Process(double[][] inputSignal, ref double[][] outputSignal)
        {
            if (inputSignal.Length != _processors.Length)
                throw new System.Exception("inputSignal channel number != processor configured number of channels");
            try
            {
                for (int i = 0; i < _processors.Length; i++)
                {
                    _processors[i].Process(inputSignal[i], ref outputSignal[i]);
                }
            }
            catch (Exception ex)
            {
                // The original exception is rewrapped, so only its message survives and its stack
                // trace is lost.
                throw new Exception("Acoustic analyzer >> frequency weighting processor Process error:" + ex.Message);
            }
        }

        public void ResetProcess()
        {
            for (int i = 0; i < _processors.Length; i++)
            {
                _processors[i].ResetWeightingFilter();
            }

        }

        class Processor
        {
            double[,] weightingSOS;
            double weightingGain;
            double[,] weightingSOSZi;
            bool ziPending;
            public Processor(double[,] SOScoef, double SOSGain)
            {
                if (SOScoef != null)
                {
                    weightingSOS = new double[SOScoef.GetLength(0), SOScoef.GetLength(1)];
                    Array.Copy(SOScoef, weightingSOS, SOScoef.Length);
                    for (int j = 0; j < 3; j++)
                    {
                        // The overall SOS gain is folded into the numerator of the first section,
                        // so weightingGain can be reused purely as the channel sensitivity.
                        weightingSOS[0, j] = weightingSOS[0, j] * SOSGain;
                    }
                    weightingGain = 1.0;
                }
                else
                {
                    weightingSOS = null;
                    weightingGain = 1.0;
                }
                ResetWeightingFilter();
            }
            /// <summary>
            /// before processing a block of datas, call this method to reset filter
            /// </summary>
            public void ResetWeightingFilter()
            {

                // A pass-through processor has no filter state to reset.
                if (weightingSOS != null)
                {
                    // Resetting sets the initial conditions to the steady state for a unit-step
                    // input; the first block scales them by its first sample, which reduces the
                    // start-up transient.
                    weightingSOSZi = IIRFiltering.SOSFilter_zi(weightingSOS);
                    ziPending = true;
                }
            }
            public void SetGain(double gain)
            {
                weightingGain = gain;
            }
            public void Process(double[] inputSignal, ref double[] outputSignal)
            {
                // A length mismatch allocates a new output, which is why the output is passed by
                // ref.
                if (inputSignal.Length != outputSignal.Length)
                {
                    outputSignal = new double[inputSignal.Length]; 
                }
                            
                if (weightingSOS != null)
                {
                    if (ziPending && inputSignal.Length > 0)
                    {
                        for (int i = 0; i < weightingSOSZi.GetLength(0); i++)
                            for (int j = 0; j < weightingSOSZi.GetLength(1); j++)
                                weightingSOSZi[i, j] *= inputSignal[0];
                        ziPending = false;
                    }
                    (outputSignal, weightingSOSZi) = IIRFiltering.SOSFilter(weightingSOS, inputSignal, weightingSOSZi);

                    ArrayCalculation.MultiplyScale(outputSignal, weightingGain);
                }
                else
                {
                    Array.Copy(inputSignal, outputSignal, inputSignal.Length);
                    ArrayCalculation.MultiplyScale(outputSignal, weightingGain);
                }
            }
        }
    }
}
