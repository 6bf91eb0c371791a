/*
 * Builds A, B and C frequency weighting filters for one sample rate and runs one of them per
 * channel over blocks of samples. The constructor designs all three once. Each analog design has
 * zeros at the origin and real poles and is normalised to unit gain at 1 kHz; IIRDesign then turns
 * it into digital form, giving Bode curves for display and second-order sections for filtering.
 * Config picks one design and gives every channel its own Processor, which owns a copy of the
 * sections and their filter state. SetChannelSensitivities, Process and ResetProcess work on those
 * processors, so Config has to run first, and again whenever the channel count or the weighting
 * changes.
 */
using ZendaRio.JY.ArrayUtility;
using ZendaRio.JY.DSP.Utility.Filter1D;
using System;
using System.Numerics;

namespace ZendaRio.JY.DSP.SoundVibration.Acoustic
{
    public class FrequencyWeightingFilter
    {
        /// <summary>
        /// Second-order section coefficients of each weighting, filled in by the constructor and
        /// used as the source that every new Processor copies.
        /// </summary>
        double[,] aWeightingSOS;
        /// <summary>
        /// Overall gain returned with the sections; Processor folds it into the first section
        /// instead of applying it per sample.
        /// </summary>
        double aWeightingGain;
        double[,] cWeightingSOS;
        double cWeightingGain;
        double[,] bWeightingSOS;
        double bWeightingGain;

        public double SampleRate { get; private set; }
        /// <summary>
        /// Set to A by the constructor; Config takes the weighting as its own argument and does not
        /// read this property.
        /// </summary>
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
            // Corner frequencies converted to rad/s, because the poles below are placed on the
            // negative real axis of the s-plane at these values.
            double f1_w = f1 * 2 * Math.PI;
            double f2_w = f2 * 2 * Math.PI;
            double f3_w = f3 * 2 * Math.PI;
            double f4_w = f4 * 2 * Math.PI;
            double f5_w = f5 * 2 * Math.PI;
            //A计权
            Complex[] az1 = new Complex[] { 0, 0, 0, 0 };

            // A weighting: four zeros at the origin and six poles, with f1 and f4 doubled; the
            // magnitude goes as s^4 at low frequency and as 1/s^2 at high frequency, so it falls
            // toward both ends of the band.
            Complex[] ap1 = new Complex[] 
            {
                -f1_w, -f1_w, -f2_w, -f3_w, -f4_w, -f4_w
            };

            // Evaluation point is s = j·2π·1000, so each gain w0 is the reciprocal of the analog
            // response magnitude at 1 kHz (den/num), which normalises the weighting to 0 dB there.
            Complex j_w = new Complex( 0, 2 * Math.PI) * 1000;
            Complex num = 1;
            foreach (var z in az1)
            {
                num = num * (j_w - z);
            }
            Complex den = 1;
            foreach (var p in ap1)
            {

                den = den * (j_w - p);
            }

            Complex tf = den / num;
            double w0 = tf.Magnitude;

            //C计权
            Complex[] az_c = new Complex[]
            {
                0, 0
            };

            // C weighting keeps only the double poles at f1 and f4 with two zeros at the origin,
            // and reuses num, den and tf for its own 1 kHz normalisation.
            Complex[] ap_c = new Complex[]
            {
                -f1_w, -f1_w, -f4_w, -f4_w
            };

            num = 1;
            foreach (var z in az_c)
            {
                num = num * (j_w - z);
            }
            den = 1;
            foreach (var p in ap_c)
            {
                den = den * (j_w - p);
            }

            tf = den / num;
            double w0_c = tf.Magnitude;
            //B计权
            Complex[] az_b = new Complex[]
            {
                0, 0, 0
            };

            // B weighting adds the single f5 pole to the C poles and a third zero at the origin.
            Complex[] ap_b = new Complex[]
            {
                -f1_w, -f1_w, -f5_w, -f4_w, -f4_w
            };

            num = 1;
            foreach (var z in az_b)
            {
                num = num * (j_w - z);
            }
            den = 1;
            foreach (var p in ap_b)
            {
                den = den * (j_w - p);
            }

            tf = den / num;
            double w0_b = tf.Magnitude;

            (Complex[] az, Complex[] ap, double zpkGain) =
                IIRDesign.Bilinear(az1, ap1, w0, sampleRate);

            (Complex[] az_c_d, Complex[] ap_c_d, double zpkGain_c_d) =
                IIRDesign.Bilinear(az_c, ap_c, w0_c, sampleRate);

            (Complex[] az_b_d, Complex[] ap_b_d, double zpkGain_b_d) =
                IIRDesign.Bilinear(az_b, ap_b, w0_b, sampleRate);

            (double[] b1, double[] a1) = IIRDesign.zpk2tf(az, ap, zpkGain);
            (double[] b_c, double[] a_c) = IIRDesign.zpk2tf(az_c_d, ap_c_d, zpkGain_c_d);
            (double[] b_b, double[] a_b) = IIRDesign.zpk2tf(az_b_d, ap_b_d, zpkGain_b_d);

            (AWeightingBodeMag, AWeightingBodePhase, AWeightingBodeFreq) = IIRAnalysis.Bode(b1, a1, sampleRate, 4096);
            (CWeightingBodeMag, CWeightingBodePhase, CWeightingBodeFreq) = IIRAnalysis.Bode(b_c, a_c, sampleRate, 4096);
            (BWeightingBodeMag, BWeightingBodePhase, BWeightingBodeFreq) = IIRAnalysis.Bode(b_b, a_b, sampleRate, 4096);

            (aWeightingSOS, aWeightingGain) = IIRDesign.zpk2sos(az, ap, zpkGain, false);
            (cWeightingSOS, cWeightingGain) = IIRDesign.zpk2sos(az_c_d, ap_c_d, zpkGain_c_d, false);
            (bWeightingSOS, bWeightingGain) = IIRDesign.zpk2sos(az_b_d, ap_b_d, zpkGain_b_d, false);
        }

        /// <summary>
        /// One processor per channel, created by Config and null until then.
        /// </summary>
        FrequencyWeightingFilter.Processor[] _processors;

        /// <summary>
        /// Magnitude, phase and frequency vectors from IIRAnalysis.Bode with 4096 points for each
        /// digital design, computed once in the constructor; the filtering path does not read them.
        /// </summary>
        public double[] AWeightingBodeMag { get; private set; }
        public double[] AWeightingBodePhase { get; private set; }
        public double[] AWeightingBodeFreq { get; private set; }
        public double[] CWeightingBodeMag { get; private set; }
        public double[] CWeightingBodePhase { get; private set; }
        public double[] CWeightingBodeFreq { get; private set; }
        public double[] BWeightingBodeMag { get; private set; }
        public double[] BWeightingBodePhase { get; private set; }
        public double[] BWeightingBodeFreq { get; private set; }

        /// <summary>
        /// Replaces all processors. Each channel gets a fresh copy of the chosen sections with gain
        /// 1.0 and reset state, so sensitivities set earlier and any filter memory are lost. A
        /// weighting type other than A, B and C gives a pass-through processor that only scales by
        /// the channel gain.
        /// </summary>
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
            // Sensitivities are matched to channels by index and must hold at least as many
            // entries as there are processors; each value becomes the factor applied to that
            // channel's filtered output.
            for (int i = 0; i < _processors.Length; i++)
            {
                _processors[i].SetGain(sensitivities[i]);
            }
        }
        public void Process(double[][] inputSignal, ref double[][] outputSignal)
        {
            // The output array is indexed per channel too, so it must hold at least as many
            // entries; the processor replaces inner arrays of the wrong length.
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
                // Only the inner message is kept, so the original exception type and stack trace
                // are not carried along.
                throw new Exception("Acoustic analyzer >> frequency weighting processor Process error:" + ex.Message);
            }
        }

        /// <summary>
        /// After this, the next block starts as if each filter had settled on that block's first
        /// sample, instead of continuing from the previous block.
        /// </summary>
        public void ResetProcess()
        {
            for (int i = 0; i < _processors.Length; i++)
            {
                _processors[i].ResetWeightingFilter();
            }

        }

        /// <summary>
        /// Filters one channel. It holds its own coefficient copy, the state zi carried from block
        /// to block, and the factor applied after filtering.
        /// </summary>
        class Processor
        {
            double[,] weightingSOS;
            double weightingGain;
            double[,] weightingSOSZi;
            /// <summary>
            /// True after a reset, until a non-empty block has scaled the initial state by its
            /// first sample.
            /// </summary>
            bool ziPending;
            public Processor(double[,] SOScoef, double SOSGain)
            {
                // The design gain is multiplied into the first three coefficients of section 0.
                // The sections alone then give the full weighted response, and weightingGain is
                // left free for the channel sensitivity.
                if (SOScoef != null)
                {
                    weightingSOS = new double[SOScoef.GetLength(0), SOScoef.GetLength(1)];
                    Array.Copy(SOScoef, weightingSOS, SOScoef.Length);
                    for (int j = 0; j < 3; j++)
                    {
                        weightingSOS[0, j] = weightingSOS[0, j] * SOSGain;
                    }
                    weightingGain = 1.0;
                }
                else
                {
                    // No sections: Process only copies and scales.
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
                // A mismatched output buffer is replaced, which is why it is passed by ref; the
                // caller must keep the array that comes back.
                if (inputSignal.Length != outputSignal.Length)
                {
                    outputSignal = new double[inputSignal.Length]; 
                }
                            
                if (weightingSOS != null)
                {
                    // An empty block leaves the flag set, so the scaling waits for the first block
                    // that has a sample.
                    if (ziPending && inputSignal.Length > 0)
                    {
                        for (int i = 0; i < weightingSOSZi.GetLength(0); i++)
                            for (int j = 0; j < weightingSOSZi.GetLength(1); j++)
                                weightingSOSZi[i, j] *= inputSignal[0];
                        ziPending = false;
                    }
                    (outputSignal, weightingSOSZi) = IIRFiltering.SOSFilter(weightingSOS, inputSignal, weightingSOSZi);

                    // The state returned by SOSFilter is kept, so the next block continues the
                    // recursion without a new transient; the channel gain is applied to the output
                    // only and never enters that state.
                    ArrayCalculation.MultiplyScale(outputSignal, weightingGain);
                }
                else
                {
                    // Pass-through still applies the channel gain, so unweighted output is scaled
                    // the same way as filtered output.
                    Array.Copy(inputSignal, outputSignal, inputSignal.Length);
                    ArrayCalculation.MultiplyScale(outputSignal, weightingGain);
                }
            }
        }
    }
}
