using System;


namespace ZendaRio.JY.ControlSystems.PID
{
    /// <summary>
    /// Discrete PID controller that keeps state between calls; ComputePID must be called once per
    /// SampleTime with the same instance, and Reset or a settings change restarts the derivative
    /// and integral history.
    /// </summary>
    public class PIDController
    {
        private double R = 0;               // R = Setpoint常用作单位脉冲输入
        private double Y = 0;               // Y = Process value feedback
        private double Tloop = 1;           // = sample time
        private double error = 0;           // = error

        private double _prevError = 0;      // PreviousError
        private double errorWithBeta = 0;   // = setpointGainWithoutDeadBand
        private double errorWithGamma = 0;  // = errorWithFilterAndGamma

        private double lastErrorWithGamma = 0;  // lastErrorWithFilterAndGamma

        private double nonLinearErrorWeighting = 0;
        private double nonLinearIntegralAction = 1;

        // === 记录不同阶段的控制输出情况 =========================================
        private double U = 0;      // = controllerOutputFinal, 控制器输出
        private double _lastOutput = 0;
        private double U_I = 0;    // = controllerOutputIntegralAction
        private double U_D = 0;    // = controllerOutputDerivativeAction
        private double U_D_prime = 0;   // = controllerOutputDerivativeActionPrime
        private double U_Dlast = double.NaN;  // last derivative action = filter computation
        private double U_P = 0;    // = controllerOutputProportionalAction
        private double U_PpI = 0;  // = proportionalActionPlusIntegralAction

        private bool _firstRun = true;
        private double _filteredPvForPid = double.NaN; // not valid

        private bool _pidSettingChanged = true;

        /// <summary>
        /// Integral time (seconds)
        /// </summary>
        public double Ti { get; private set; }
        public double Td { get; private set; }

        public double Gamma1 { get; private set; } = 1;  // the setting for setpoint lag (filter)
        public double Gamma2 { get; private set; }      // the setting for PV lag (filter)
        /// <summary>
        /// Derivative filter factor
        /// </summary>
        public double Beta { get; private set; } = 0.4;
        /// <summary>
        /// Controller mode
        /// </summary>
        public PIDControlMode ControlMode { get; private set; } = PIDControlMode.PID;
        /// <summary>
        /// Controller PID gain
        /// </summary>
        public double Kc { get; private set; } = 1;
        /// <summary>
        /// Controller error deadbands
        /// </summary>
        public double ErrorDeadZone { get; set; }
        /// <summary>
        /// The setting for controller non-linearity (1.0 = linear)
        /// </summary>
        public double Linearity { get; private set; } = 1;
        /// <summary>
        /// The maximum of the valid range for setpoint
        /// </summary>
        public double SetpointMax { get; private set; } = 100;
        /// <summary>
        /// The minimun of the valid range for setpoint
        /// </summary>
        public double SetpointMin { get; private set; } = 0;
        /// <summary>
        /// PV filter setting to filter process noise from the analog signal
        /// </summary>
        public double PvFilterFactor { get; private set; }
        /// <summary>
        /// Controller output maximum
        /// </summary>
        public double OutputMax { get; set; } = 100;
        /// <summary>
        /// Controller output minimum
        /// </summary>
        public double OutputMin { get; set; } = 0;

        /// <summary>
        /// Last control output
        /// </summary>
        public double LastOutput => _lastOutput;

        /// <summary>
        /// Sample time (sec)
        /// </summary>
        public double SampleTime { get; set; } = 0.1;

        /// <summary>
        /// Current setpoint
        /// </summary>
        public double Setpoint { get; private set; } = 50;

        /// <summary>
        /// 复位积分计算过程
        /// </summary>
        public void Reset()
        {
            // The next ComputePID drops D, skips the PV filter and restarts the integral from
            // U_P + U_D.
            _firstRun = true;
            U_I = 0;
        }

        public void SetPID(double Kc, double Ti, double Td)
        {
            // A change only marks the controller so the next call seeds U_I from the last output,
            // giving a bumpless switch instead of a jump.
            if (this.Kc != Kc || this.Ti != Ti || this.Td != Td)
            {
                _pidSettingChanged = true;
                this.Kc = Kc;
                this.Ti = Ti;
                this.Td = Td;
            }
        }

        public void SetModel(PIDControlMode mode)
        {
            if (ControlMode != mode)
            {
                _pidSettingChanged = true;
                ControlMode = mode;

                // Gamma1 weights the setpoint in the proportional error and Gamma2 weights it in
                // the derivative error; IP and IPD use Gamma1 = 0 so proportional action acts on
                // the PV only.
                switch (mode)
                {
                    default:
                        break;
                    case PIDControlMode.P:
                        Gamma1 = 1;
                        break;
                    case PIDControlMode.PI:
                        Gamma1 = 1;
                        break;
                    case PIDControlMode.PD:
                        Gamma1 = 1;
                        Gamma2 = 0;
                        break;
                    case PIDControlMode.PID:
                        Gamma1 = 1;
                        Gamma2 = 0;
                        break;
                    case PIDControlMode.IP:
                        Gamma1 = 0;
                        break;
                    case PIDControlMode.IPD:
                        Gamma1 = 0;
                        Gamma2 = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// This does not set _pidSettingChanged, so new filter factors take effect on the next call
        /// without resetting the integral.
        /// </summary>
        public void SetFilters(double derivativeFilterFactor, double ProcessVarFilterFactor = 0)
        {
            Beta = derivativeFilterFactor;
            PvFilterFactor = ProcessVarFilterFactor;
        }

        /// <summary>
        /// Linearity of 1.0 or an empty setpoint range (max &lt;= min) keeps the controller linear.
        /// </summary>
        public void SetLinearity(double linearity, double setpointMax, double setpointMin)
        {
            if (Linearity != linearity || SetpointMax != setpointMax || SetpointMin != setpointMin)
            {
                _pidSettingChanged = true;
                Linearity = linearity;
                SetpointMax = setpointMax;
                SetpointMin = setpointMin;
            }
        }

        public void ComputePID(double processValue, double setpoint,
                   ref double manipulatedValue, bool trackManualMV = false, double manualMV = 0)
        {
            Setpoint = setpoint;
            R = setpoint;
            Y = processValue;
            Tloop = SampleTime;

            // First-order PV filter: with factor 0.5, previous 40 and new 50, the PV used is 45.
            // The first pass has no history, so it uses the raw PV.
            if (!_firstRun && PvFilterFactor > 0 && !double.IsNaN(_filteredPvForPid))
            {
                // filter the PV 
                Y += ((_filteredPvForPid - Y) * PvFilterFactor);
            }

            // The value saved is the filtered PV, before dead-band substitution, so the filter
            // keeps following the real process.
            _filteredPvForPid = Y;       // save the new PV for next iteration

            // Inside the dead band the PV is forced to the setpoint, so the errors become zero and
            // the integral stops changing.
            if (ErrorDeadZone > 0 && Math.Abs(R - Y) < ErrorDeadZone)
            {
                Y = R;
            }

            error = R - Y;
            // setpoint to PV setting change (0.0...1.0)
            errorWithBeta = R * Gamma1 - Y;
            // PV to process value setting change (0.0...1.0)
            errorWithGamma = Y - R * Gamma2;

            // Example: Linearity 0.5 over a range of 0..100 gives a weighting of 0.005, so an
            // error of 10 becomes 10*(0.5+0.05) = 5.5. Large errors also shrink the integral gain
            // through 1/(1+10*(e/range)^2).
            if (Linearity != 1.0 && SetpointMax > SetpointMin)
            {
                nonLinearErrorWeighting = (1.0 - Linearity) / (SetpointMax - SetpointMin);
                error = error * (Linearity + nonLinearErrorWeighting * Math.Abs(error));
                errorWithBeta = errorWithBeta * (Linearity + nonLinearErrorWeighting * Math.Abs(errorWithBeta));
                nonLinearIntegralAction = 1 / (1.0 + 10 * Math.Pow(error / (SetpointMax - SetpointMin), 2));
            }
            else
            {
                nonLinearIntegralAction = 1;
            }

            // Compute D
            if (_firstRun || _pidSettingChanged || ControlMode == PIDControlMode.P ||
                 ControlMode == PIDControlMode.PI || ControlMode == PIDControlMode.IP)
            {
                // skip D computation on the first pass and when parameters change
                U_D = 0;
            }
            else
            {
                // D acts on the change in the weighted PV (errorWithGamma grows with Y), so the
                // leading minus gives the usual -Kc*Td*dPV/dt. Td = 0 gives no D.
                U_D_prime = -(Kc * Td * (errorWithGamma - lastErrorWithGamma)) / Tloop;

                // U_Dlast starts as NaN, so the first computed D goes through unfiltered. A Beta
                // of 0 disables the filter.
                if (Beta > 0.0 && double.IsNaN(U_Dlast) == false)
                {
                    // Filter D: next = B*Td/(B*Td+Ts)*last + Ts/(B*Td+T)*new
                    U_D = (Beta * Td) / (Beta * Td + Tloop) * U_Dlast + (Tloop) / (Beta * Td + Tloop) * U_D_prime;
                }
                else
                {
                    U_D = U_D_prime;
                }
            }
            // These are saved even when D is skipped, so the next derivative uses a difference
            // from this sample and not a stale one.
            lastErrorWithGamma = errorWithGamma;
            U_Dlast = U_D;

            // P
            U_P = Kc * errorWithBeta;

            // Ti of 0, or one beyond 1e100, means no integral action and avoids dividing by Ti.
            if (ControlMode == PIDControlMode.P || ControlMode == PIDControlMode.PD || 
                Ti == 0 || Ti > 1e100)
            {
                U = U_P + U_D;
            }
            else if (_firstRun)
            {
                U = U_P + U_D;
            }
            else if (_pidSettingChanged)
            {
                // After a tuning or mode change the output is held at its last value, and U_I
                // absorbs the difference so that P+I+D is continuous.
                U = _lastOutput;

                U_I = U - U_P - U_D;
            }
            else
            {
                // Trapezoidal integration: the mean of the previous and current error times Kc/Ti
                // times the sample time.
                U_I = U_I + nonLinearIntegralAction * (_prevError + error) / 2 * Kc / Ti * Tloop;
                U_PpI = U_P + U_I;

                // to reduce windup effects, saturate U_I to OutputMax, OutputMin 
                if (!(OutputMin < U_PpI && U_PpI < OutputMax))
                {
                    U_I = Math.Max(OutputMin, Math.Min(OutputMax, U_PpI)) - U_P;
                }

                U = U_P + U_D + U_I;
            }

            U = Math.Max(OutputMin, Math.Min(OutputMax, U));
            // A NaN would survive Math.Max/Min and then poison the stored state, so it is replaced
            // by 0.
            if (double.IsNaN(U))
            {
                U = 0;
            }

            if (trackManualMV)
            {
                // not in Auto mode -- In Manual
                U = Math.Max(OutputMin, Math.Min(OutputMax, manualMV));

                if (ControlMode != PIDControlMode.P)
                {
                    // In manual mode the integral is back-calculated from the manual output, so
                    // the switch back to auto starts from that output without a bump.
                    U_I = U - U_P - U_D;

                    U_PpI = U_P + U_I;
                    if (!(OutputMin < U_PpI && U_PpI < OutputMax))
                    {
                        U_I = Math.Max(OutputMin, Math.Min(OutputMax, U_PpI)) - U_P;
                    }
                }
            }

            // This must follow manual tracking so the next call integrates from this error and
            // LastOutput matches what was sent.
            _prevError = error;
            _lastOutput = U;
            _firstRun = false;
            _pidSettingChanged = false;

            manipulatedValue = U;
        }
    }
}
