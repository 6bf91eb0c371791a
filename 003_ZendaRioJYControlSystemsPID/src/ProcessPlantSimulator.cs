/*
 * Simulates a sampled process plant that feeds a PID loop. Each ComputePlant call after the first
 * passes the input through input noise, a dead zone, a whole-sample delay, the static gain and
 * optional integration. The value then runs through chains of second-order oscillators, leads and
 * lags, gets output noise, and is clamped to the PV limits. The constructor copies the settings
 * and builds every stage from them and the sampling interval. Every stage keeps state between
 * calls, so ComputePlant is meant to be called once per sampling interval, and each simulated loop
 * needs its own instance.
 */
using System;

namespace ZendaRio.JY.ControlSystems.PID
{
    public class ProcessPlantSimulator
    {
        /// <summary>
        /// These hold the latest noise draws, each uniform between minus and plus its amplitude.
        /// </summary>
        private double _inputNoise;
        private double _outputNoise;

        /// <summary>
        /// Per-stage intermediate values are kept as fields because each stage writes its result
        /// through a ref parameter.
        /// </summary>
        private double _deadzoneOutput;
        private double _delayOutput;
        private double _gainOutput;
        private double _integralOutput;
        private double _oscilatorOutput;
        private double _leadOutput;
        private double _lagOutput;

        /// <summary>
        /// Lag output plus output noise before clamping. Only the clamped value is returned.
        /// </summary>
        private double _totalOutput;

        private DeadZone _deadZone;
        private DelayElement _delayElement;
        private SecondOrderOscillator[] _oscillators;
        private FirstOrderLead[] _leadElements;
        private FirstOrderLag[] _lagElements;

        /// <summary>
        /// The limits clamp every output after the first. The first call returns the initial PV
        /// plus noise unclamped.
        /// </summary>
        public double ProcessVariableHighLimit { get; set; } = 100;
        public double ProcessVariableLowLimit { get; set; }

        public double SensorNoiseAmplitude { get; set; }
        public double PlantNoiseAmplitude { get; set; }
        public double SamplingTimeInterval { get; private set; }
        public PlantSettings Settings { get; private set; }

        private bool _firstRun = true;
        private Random _inputRandom = new Random();
        private Random _outputRandom = new Random();

        public ProcessPlantSimulator(PlantSettings settings, double samplingInterval)
        {
            Settings = new PlantSettings();
            Settings.CopyFrom(settings);    // make a copy of the referenced settings class

            SamplingTimeInterval = samplingInterval;
            _deadZone = new DeadZone(Settings.DeadZone);
            // The delay is rounded to whole samples, with at least one: Tdelay 0.25 at 0.1 s gives
            // 2 samples, and Tdelay 0 still adds one sample of delay.
            int newBufferSize = (int)Math.Round(Settings.Tdelay / SamplingTimeInterval);
            if (newBufferSize < 1)
            {
                newBufferSize = 1;
            }
            // The delay sits before the gain, so it holds the input that keeps the initial PV; when
            // integrating that input is 0.
            _delayElement = new DelayElement(newBufferSize, Settings.Kstatic != 0 && !Settings.Integrate ? Settings.InitialProcessVariable / Settings.Kstatic : 0);

            // second order oscillators
            if (Settings.SecondOrderOscillators != null && Settings.SecondOrderOscillators.Length > 0)
            {
                // Each oscillator gets its own T and Zeta but the shared sampling interval.
                _oscillators = new SecondOrderOscillator[Settings.SecondOrderOscillators.Length];
                for (int ctr = 0; ctr < Settings.SecondOrderOscillators.Length; ctr++)
                {
                    _oscillators[ctr] = new SecondOrderOscillator(
                        Settings.SecondOrderOscillators[ctr].T,
                        Settings.SecondOrderOscillators[ctr].Zeta,
                        SamplingTimeInterval);
                }
            }
            else
            {
                _oscillators = null;
            }

            // first order leads
            if (Settings.FirstOrderLeadTimes != null && Settings.FirstOrderLeadTimes.Length > 0)
            {
                _leadElements = new FirstOrderLead[Settings.FirstOrderLeadTimes.Length];
                for (int ctr = 0; ctr < Settings.FirstOrderLeadTimes.Length; ctr++)
                {
                    _leadElements[ctr] = new FirstOrderLead(
                        Settings.FirstOrderLeadTimes[ctr],
                        SamplingTimeInterval);
                }
            }
            else
            {
                _leadElements = null;
            }

            // first order lags
            if (Settings.FirstOrderLagTimes != null && Settings.FirstOrderLagTimes.Length > 0)
            {
                _lagElements = new FirstOrderLag[Settings.FirstOrderLagTimes.Length];
                for (int ctr = 0; ctr < Settings.FirstOrderLagTimes.Length; ctr++)
                {
                    _lagElements[ctr] = new FirstOrderLag(
                        Settings.FirstOrderLagTimes[ctr],
                        SamplingTimeInterval);
                }
            }
            else
            {
                _lagElements = null;
            }

            // While this is true, the next ComputePlant call returns the initial PV instead of
            // stepping the stages.
            _firstRun = true;
        }

        /// <param name="input">The input to the plant model.</param>
        public void ComputePlant(double input, ref double output)
        {
            // On the first call the input is ignored and no stage is stepped. The stages therefore
            // initialise on the second call from whatever reaches them, normally the buffered
            // level that holds the initial PV.
            if (_firstRun == true)
            {
                _firstRun = false;
                _outputNoise = ((2 * PlantNoiseAmplitude) * _outputRandom.NextDouble() - PlantNoiseAmplitude);
                output = Settings.InitialProcessVariable + _outputNoise;
                _totalOutput = output;
                // This seeds the integrating case so the running sum starts at the initial PV. In
                // the non-integrating case it is overwritten on the next call.
                _integralOutput = Settings.InitialProcessVariable;
            }
            else
            {
                // Noise drawn with SensorNoiseAmplitude is added to the plant input before the
                // dead zone.
                _inputNoise = ((2 * SensorNoiseAmplitude) * _inputRandom.NextDouble() - SensorNoiseAmplitude);

                _deadZone.Process(input + _inputNoise, ref _deadzoneOutput);

                // With a buffer of N samples, this returns the dead-zone output from N calls
                // earlier. The first N calls return the prefilled value.
                _delayElement.Process(_deadzoneOutput, ref _delayOutput);

                _gainOutput = Settings.Kstatic * _delayOutput;

                // The sum adds the gain output once per call, with no scaling by the sampling
                // interval. For example, a gain output of 0.5 raises the PV by 0.5 every call.
                if (Settings.Integrate)
                {
                    _integralOutput += _gainOutput;
                }
                else
                {
                    _integralOutput = _gainOutput;
                }
                _oscilatorOutput = _integralOutput;

                if (_oscillators != null)
                {
                    for (int ctr = 0; ctr < _oscillators.Length; ctr++)
                    {
                        // The input is passed by value and the output by ref to the same field.
                        // Each stage reads the previous stage's result before overwriting it with
                        // its own.
                        _oscillators[ctr].Process(_oscilatorOutput, ref _oscilatorOutput);
                    }
                }

                _leadOutput = _oscilatorOutput;
                if (_leadElements != null)
                {
                    for (int ctr = 0; ctr < _leadElements.Length; ctr++)
                    {
                        _leadElements[ctr].Process(_leadOutput, ref _leadOutput);
                    }
                }

                _lagOutput = _leadOutput;
                if (_lagElements != null)
                {
                    for (int ctr = 0; ctr < _lagElements.Length; ctr++)
                    {
                        _lagElements[ctr].Process(_lagOutput, ref _lagOutput);
                    }
                }

                // A fresh output-noise draw is made on every call, independent of the input noise.
                _outputNoise = ((2 * PlantNoiseAmplitude) * _outputRandom.NextDouble() - PlantNoiseAmplitude);
                _totalOutput = _lagOutput + _outputNoise;

                // limit the process variable and save
                output = Math.Max(ProcessVariableLowLimit,
                    Math.Min(ProcessVariableHighLimit, _totalOutput));
            }
        }

        #region sub-classes
        /// <summary> Simulation of deadzone for opening/closing a valve</summary>
        private class DeadZone
        {
            /// <summary>
            /// This is stored as a magnitude, so a negative setting gives the same symmetric band.
            /// </summary>
            public double _deadZone { get; private set; }

            public DeadZone(double deadZone)
            {
                _deadZone = Math.Abs(deadZone);
            }

            /// <summary>
            /// Inputs outside the band are shifted toward zero by its width. With width 0.1, an
            /// input of 0.35 gives 0.25, -0.3 gives -0.2, and -0.05 gives 0.
            /// </summary>
            public void Process(double input, ref double output)
            {
                if (input > _deadZone)
                {
                    output = input - _deadZone;
                }
                else if (input < -_deadZone)
                {
                    output = input + _deadZone;
                }
                else
                {
                    output = 0;
                }
            }
        }

        /// <summary>
        /// Delay element implemented with a circular buffer
        /// </summary>
        private class DelayElement
        {
            private double[] xBuffer;
            private int xWrPtr;
            private int xRdPtr;
            private int xBufferSize;

            /// <summary>
            /// Every slot starts at initialVariable. The write pointer starts one slot behind the
            /// read pointer, so a value written now is read exactly delayIntervals calls later.
            /// </summary>
            public DelayElement(int delayIntervals, double initialVariable = 0)
            {
                xBufferSize = delayIntervals;
                xBuffer = new double[xBufferSize];
                for (int ctr = 0; ctr < xBufferSize; ctr++)
                {
                    xBuffer[ctr] = initialVariable;
                }
                xWrPtr = xBufferSize - 1;
                xRdPtr = 0;
            }

            /// <summary>
            /// The read happens before the write. With size 1, each call returns the previous
            /// call's input, and the first call returns the initial value.
            /// </summary>
            public void Process(double input, ref double output)
            {
                output = xBuffer[xRdPtr];
                xRdPtr = (xRdPtr + 1) % xBufferSize;
                xWrPtr = (xWrPtr + 1) % xBufferSize;
                xBuffer[xWrPtr] = input;
            }
        }

        /// <summary>
        /// Second order oscillator (continuous time -> discrete time conversion using bilinear transform)
        /// see Mitschik Dynamik der Kraftfahrzeuge, Volume A 1972 Springer-Verlag Berlin-Heidelberg-New York
        /// </summary>
        private class SecondOrderOscillator
        {
            private double _T;
            private double _zeta;
            private double _tLoop;
            private double _yPrev1;
            private double _yPrev2;
            private bool _initialized;

            public SecondOrderOscillator(double T, double zeta, double tLoop)
            {
                _T = T;
                _zeta = zeta;
                _tLoop = tLoop;
                _yPrev1 = 0;
                _yPrev2 = 0;
                _initialized = false;
            }

            /// <summary>
            /// The first call copies the input into both history values and passes it through, so a
            /// steady input causes no transient.
            /// </summary>
            public void Process(double input, ref double output)
            {
                if (!_initialized)
                {
                    _yPrev1 = input;
                    _yPrev2 = input;
                    _initialized = true;
                    output = input;
                    return;
                }

                // The coefficients sum to cDenom, which gives unit steady-state gain. For T=1,
                // zeta=1 and tLoop=0.1, cDenom is 1.21, cNum1 is 2.2 and cNum2 is -1. A step from
                // 0 to 1 then first yields 0.01/1.21, about 0.0083.
                double r = _tLoop * _tLoop;
                double s = _T * _T;
                double cDenom = r + (2 * _zeta * _T * _tLoop) + s;
                double cNum0 = r;
                double cNum1 = 2 * (s + _zeta * _T * _tLoop);
                double cNum2 = -s;

                output = (cNum0 * input + cNum1 * _yPrev1 + cNum2 * _yPrev2) / cDenom;
                _yPrev2 = _yPrev1;
                _yPrev1 = output;
            }
        }

        /// <summary>
        /// First order lead (continuous time -> discrete time conversion using bilinear transform)
        /// </summary>
        private class FirstOrderLead
        {

            private double _tLead;
            private double _tLoop;
            private double _xPrev;
            private bool _initialized;

            public FirstOrderLead(double tLead, double tLoop)
            {
                _tLead = tLead;
                _tLoop = tLoop;
                _xPrev = 0;
                _initialized = false;
            }

            /// <summary>
            /// The first call passes the input through and stores it as the previous input.
            /// </summary>
            public void Process(double input, ref double output)
            {
                if (!_initialized)
                {
                    _xPrev = input;
                    _initialized = true;
                    output = input;
                    return;
                }

                // This is input plus tLead times the input change per tLoop. With tLead=1 and
                // tLoop=0.1, a step from 0 to 1 gives 11, then 1. A tLead of 0 passes the input
                // unchanged.
                output = ((_tLead + _tLoop) * input - _tLead * _xPrev) / _tLoop;
                _xPrev = input;
            }
        }

        /// <summary>
        /// First order lag (continuous time -> discrete time)
        /// </summary>
        private class FirstOrderLag
        {
            private double _tLag;
            private double _tLoop;
            private double _yPrev;
            private bool _initialized;

            public FirstOrderLag(double tLag, double tLoop)
            {
                _tLag = tLag;
                _tLoop = tLoop;
                _yPrev = 0;
                _initialized = false;
            }

            public void Process(double input, ref double output)
            {
                if (!_initialized)
                {
                    _yPrev = input;
                    _initialized = true;
                    output = input;
                    return;
                }

                // With tLag=1 and tLoop=0.1, t is 1/11. A step from 0 to 1 gives about 0.091, then
                // about 0.174, rising toward 1. A tLag of 0 makes t equal 1, so the input passes
                // unchanged.
                double t = _tLoop / (_tLag + _tLoop);
                output = t * input + (1 - t) * _yPrev;
                _yPrev = output;
            }
        }
        #endregion
    }
}
