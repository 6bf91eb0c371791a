/*
 * Estimates PID controller settings from a recorded step excitation. The caller fills parallel
 * controller-output and process-value buffers with InitBuffer and repeated BufferWrite calls,
 * optionally picks a tuning rule with a Set...Tuning method (the constructor supplies defaults),
 * and then calls TunePID. TunePID normalizes the response and fits either a first-order dead-time
 * model (two-point formulas) or a second-order one (least squares by a Nelder-Mead simplex seeded
 * from overshoot and area). It rejects any fit with R² below 0.8 and then applies the chosen
 * rule's formulas to the model. The tuner keeps its buffers, configuration and the last Model,
 * Result and Message as state between calls; ProcessModel and TuningResult are the plain holders
 * it fills.
 */
using System;

namespace ZendaRio.JY.ControlSystems.PID
{
    public class PIDAutoTuner
    {
        /// <summary>
        /// Set by InitBuffer and used as dt everywhere; times are sample index times this value, so
        /// dead time, time constants, Ti and Td all come out in the unit of loopTime.
        /// </summary>
        private double sampleTimeInterval;
        /// <summary>
        /// Index i of the MV and PV buffers is the same sample; index 0 keeps the InitBuffer
        /// values, which ExtractStepResponse uses as the pre-step baseline.
        /// </summary>
        private double[] _bufferMV = null;
        private double[] _bufferPV = null;

        public bool BufferFull { get; private set; }

        /// <summary>
        /// Next slot to fill; the recorded window is [_excitationStartIndex, _bufferWrPtr), so its
        /// length is the number of successful BufferWrite calls since InitBuffer.
        /// </summary>
        private int _bufferWrPtr;
        /// <summary>
        /// First index of the recorded window; every slot below it keeps the initial MV and PV.
        /// </summary>
        private int _excitationStartIndex;

        public ProcessModel Model { get; private set; }

        public TuningResult Result { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// Read by TunePID; each Set...Tuning call overwrites the method and the identification
        /// choice, and only SetIMCTuning picks something other than SandK.
        /// </summary>
        private TuningMethod _tuningMethod;
        private ControlSpeed _znSpeed;
        private IMCModel _imcModel;
        private double _imcDesiredTimeConstant;
        private CHRSpecification _CHRspecification;
        private PlantIDMethod _plantIDMethod;

        // 辨识结果的最低拟合优度阈值, 低于此阈值的辨识结果视为不可用
        private const double MinFitQuality = 0.8;

        // 死区的数值下限比例: 避免纯一阶近似造成死区过小、增益远高于理论值(整定超调必现)
        private const double DeadTimeFloorRatio = 0.01;

        /// <summary>
        /// Constructor
        /// </summary>
        public PIDAutoTuner()
        {
            _tuningMethod = TuningMethod.ZieglerNichols;
            _znSpeed = ControlSpeed.Normal;
            _imcModel = IMCModel.FirstOrder;
            // Default IMC closed-loop time constant in the sample-interval unit; TuneIMC raises it
            // to at least 0.1 times the dead time.
            _imcDesiredTimeConstant = 50.0;
            _CHRspecification = CHRSpecification.regular20Percent;
            // TunePID sends every value except SOPDT, SandK included, through the two-point
            // first-order fit.
            _plantIDMethod = PlantIDMethod.SandK;

            // Fresh empty objects let callers read Model, Result and Message before the first
            // TunePID.
            this.Model = new ProcessModel();
            this.Result = new TuningResult();
            this.Message = string.Empty;
        }

        /// <summary>
        /// Call this at the end of construction to initialize the process variable buffers.
        /// </summary>
        public void InitBuffer(double MV, double PV, double loopTime, int bufferSize = 8000)
        {
            // loopTime must be positive; ExtractStepResponse refuses to identify with a zero or
            // negative interval.
            this.sampleTimeInterval = loopTime;
            _bufferMV = new double[bufferSize];
            _bufferPV = new double[bufferSize];
            // Every slot starts at the initial values, so the baseline region reads as a steady
            // state rather than zeros.
            for (int i = 0; i < _bufferMV.Length; i++)
            {
                _bufferMV[i] = MV;
                _bufferPV[i] = PV;
            }

            // 激励起点: 之前的缓存保留初值作为基准
            _excitationStartIndex = Math.Max(1, (int)(bufferSize * DeadTimeFloorRatio));
            // The window starts at 1% of the buffer size, at least 1; the default 8000 slots give
            // index 80, so 7920 samples can be recorded and slots 0 to 79 stay at the baseline.
            _bufferWrPtr = _excitationStartIndex;
            this.BufferFull = false;
        }

        /// <summary>
        /// Record one sample of the PID loop's transient in an internal buffer.
        /// </summary>
        public void BufferWrite(double MV, double PV)
        {
            // Requires InitBuffer first because it reads the buffer length; a write is stored only
            // while a slot remains.
            if (_bufferWrPtr < _bufferMV.Length)
            {
                _bufferMV[_bufferWrPtr] = MV;
                _bufferPV[_bufferWrPtr] = PV;
                _bufferWrPtr++;
                return;
            }

            // A sample that arrives when no slot remains is dropped; BufferFull turns true on that
            // first dropped write, not on the write that fills the last slot.
            this.BufferFull = true;
        }

        /// <summary>
        /// Call this after construction to configure the tuning method used in <c>TunePID</c>.
        /// </summary>
        public void SetZNTuning(ControlSpeed znSpeed)
        {
            // Each setter also resets the identification method, so whichever of these or
            // SetIMCTuning runs last decides whether TunePID fits a second-order model.
            _tuningMethod = TuningMethod.ZieglerNichols;
            _znSpeed = znSpeed;
            _plantIDMethod = PlantIDMethod.SandK;
        }

        /// <summary>
        /// Cohen-Coon has formulas for every base mode, PD included, so IsCombinationSupported
        /// never rejects it.
        /// </summary>
        public void SetCCTuning()
        {
            _tuningMethod = TuningMethod.CohenCoon;
            _plantIDMethod = PlantIDMethod.SandK;
        }

        /// <summary>
        /// The specification selects one of the four factor rows in TuneCHR.
        /// </summary>
        public void SetCHRTuning(CHRSpecification CHRspecification)
        {
            _tuningMethod = TuningMethod.ChienHronesReswick;
            _CHRspecification = CHRspecification;
            _plantIDMethod = PlantIDMethod.SandK;
        }

        /// <summary>
        /// Configure IMC tuning. IMC uses the FOPDT / SOPDT model for parameter estimation.
        /// </summary>
        public void SetIMCTuning(IMCModel imcModel, double desiredTimeConstant)
        {
            _tuningMethod = TuningMethod.InternalModelControl;
            _imcModel = imcModel;
            _imcDesiredTimeConstant = desiredTimeConstant;
            // A second-order IMC model asks for the simplex least-squares fit; first-order and any
            // other value use the two-point fit.
            switch (imcModel)
            {
                case IMCModel.FirstOrder:
                    _plantIDMethod = PlantIDMethod.FOPDT;
                    break;
                case IMCModel.SecondOrder:
                    _plantIDMethod = PlantIDMethod.SOPDT;
                    break;
                default:
                    _plantIDMethod = PlantIDMethod.FOPDT;
                    break;
            }
        }

        /// <summary>
        /// Run the tuning: identify the process model from buffer data and compute PID coefficients.
        /// </summary>
        /// <returns>
        /// 0 = success, -1 = the tuning method does not support the requested control mode,
        /// -2 = error (model identification failed or is not trustworthy).
        /// </returns>
        public int TunePID(PIDControlMode controlMode, double beta)
        {
            // Result is replaced on every call, so a failed call leaves gains of zero, the given
            // Beta and the default weights b=1, c=0, not the previous run's gains.
            Message = string.Empty;
            Result = new TuningResult();
            Result.Beta = beta;

            // ---------- 1) 辨识过程模型 ----------
            string idMsg;
            // Only a configured SOPDT runs IdentifySOPDT; everything else uses IdentifyFOPDT.
            bool idOk = _plantIDMethod == PlantIDMethod.SOPDT
                ? IdentifySOPDT(out idMsg)
                : IdentifyFOPDT(out idMsg);

            // The summary reads Model after identification; if identification fails before a model
            // is built, Model is still the previous one, but the failure text below replaces this
            // message.
            Message = "K=" + Model.Gain.ToString("0.00") + " DeadT=" + Model.DeadTime.ToString("0.00") +
                      " T1=" + Model.TimeConstant1.ToString("0.00");
            if (Model.Order > 1)
            {
                Message += " T2=" + Model.TimeConstant2.ToString("0.00") +
                           " Damp=" + Model.DampingRatio.ToString("0.00");
            }

            if (!idOk)
            {
                Message = "辨识失败: " + idMsg;
                return -2;
            }
            // A fit below 0.8 returns -2 while Model keeps the rejected fit, so its parameters and
            // FitQuality stay readable.
            if (Model.FitQuality < MinFitQuality)
            {
                Message = string.Format("辨识失败: 拟合优度R²={0:F3} 低于阈值{1:F2}, 结果不可信",
                                        Model.FitQuality, MinFitQuality);
                return -2;
            }

            // ---------- 2) 整定公式求解 ----------
            // IPD/IP 分别按 PID/PI 求解 Kc/Ti/Td
            PIDControlMode baseMode = ToGainBaseMode(controlMode);

            string supportMsg;
            // The check uses the base mode, so IP passes wherever PI does and IPD wherever PID
            // does.
            if (!IsCombinationSupported(_tuningMethod, baseMode, out supportMsg))
            {
                Message = supportMsg;
                return -1;
            }

            // Each formula overwrites Kc, Ti and Td; for a second-order IMC model requested as PI,
            // TuneIMC also replaces Message, so success does not always leave the model summary in
            // Message.
            switch (_tuningMethod)
            {
                case TuningMethod.ZieglerNichols:
                    TuneZieglerNichols(baseMode);
                    break;
                case TuningMethod.CohenCoon:
                    TuneCohenCoon(baseMode);
                    break;
                case TuningMethod.ChienHronesReswick:
                    TuneCHR(baseMode);
                    break;
                case TuningMethod.InternalModelControl:
                    TuneIMC(baseMode);
                    break;
            }

            // 设定值权重 b/c 按原始控制模式设置
            SetSetpointWeighting(controlMode);
            return 0;
        }

        #region 过程模型辨识

        /// <summary>
        /// 从缓存数据中提取归一化阶跃响应 y(t)=[PV(t)-PV0]/[PV∞-PV0], 采样间隔 dt
        /// </summary>
        private bool ExtractStepResponse(out double[] y, out double dt, out double gain, out string msg)
        {
            y = null;
            dt = sampleTimeInterval;
            gain = 0.0;
            msg = string.Empty;

            if (_bufferMV == null || _bufferPV == null || dt <= 0.0)
            {
                msg = "缓存未初始化或采样间隔非法";
                return false;
            }

            // Only samples written after InitBuffer count; for example 15 writes give length 15
            // and fail the 20-sample minimum.
            int startIdx = _excitationStartIndex;
            int endIdx = _bufferWrPtr;
            int length = endIdx - startIdx;
            if (length < 20)
            {
                msg = string.Format("采集数据不足({0}点), 至少需要20点", length);
                return false;
            }

            // Slot 0 holds the InitBuffer values, and BufferWrite never writes below the window,
            // so this is the state before excitation.
            double mv0 = _bufferMV[0];
            double pv0 = _bufferPV[0];

            // 控制量阶跃幅度: 以激励段全部采样的均值估算
            double mvMean = 0.0;
            // The step size is the mean MV over the whole window minus the baseline: with a
            // baseline of 10 and MV held at 20 from the first recorded sample, du is 10; an MV
            // that changes inside the window enters at its average.
            for (int i = startIdx; i < endIdx; i++)
            {
                mvMean += _bufferMV[i];
            }
            mvMean /= length;
            double du = mvMean - mv0;
            // The 1e-9 test rejects a missing excitation and also keeps the gain division below
            // away from zero.
            if (Math.Abs(du) < 1e-9)
            {
                msg = "控制量阶跃幅度过小, 无法激励";
                return false;
            }

            // 过程量终值: 取最后末段均值, 抑制随机波动
            int tail = Math.Max(1, length / 20);
            // The final value is the mean of the last 5% of the window, at least one sample; a
            // 400-sample window averages its last 20 points.
            double pvMeanTail = 0.0;
            for (int i = endIdx - tail; i < endIdx; i++)
            {
                pvMeanTail += _bufferPV[i];
            }
            pvMeanTail /= tail;
            double dY = pvMeanTail - pv0;
            // A nonzero dY keeps the normalization finite and makes Gain nonzero, which every
            // tuning formula divides by.
            if (Math.Abs(dY) < 1e-9)
            {
                msg = "过程量无明显响应, 无法辨识";
                return false;
            }

            // Gain keeps its sign; a PV that falls for a rising MV gives a negative gain, while
            // dividing by dY still makes y rise from about 0 toward 1.
            gain = dY / du;

            y = new double[length];
            for (int k = 0; k < length; k++)
            {
                // The time axis k*dt starts at the first recorded sample, so every identified dead
                // time is measured from the start of the window.
                y[k] = (_bufferPV[startIdx + k] - pv0) / dY;
            }

            return true;
        }

        /// <summary>
        /// 一阶加纯滞后辨识: Sundaresan-Krishnaswamy 二点法
        /// 归一化阶跃响应上取 y=0.353 和 y=0.853 两点反解时间常数与死区
        /// </summary>
        private bool IdentifyFOPDT(out string msg)
        {
            double[] y;
            double dt;
            double gain;
            if (!ExtractStepResponse(out y, out dt, out gain, out msg))
            {
                return false;
            }

            // These are the two fractions of the two-point method; the times are interpolated on
            // the normalized curve.
            double t1 = TimeAtFraction(y, dt, 0.353);
            double t2 = TimeAtFraction(y, dt, 0.853);
            // NaN means the response never reached that fraction inside the window, for example
            // when recording stopped before 85.3% of the final value.
            if (double.IsNaN(t1) || double.IsNaN(t2) || t2 <= t1)
            {
                msg = "响应曲线特征点异常, 无法拟合一阶模型";
                return false;
            }

            // For t1 = 10 and t2 = 30 this gives tau = 0.67 * 20 = 13.4 and theta = 13 - 8.7 =
            // 4.3; theta goes negative once t2 exceeds about 4.48 t1, and is then clipped to zero
            // rather than rejected.
            double tau = 0.67 * (t2 - t1);
            double theta = 1.3 * t1 - 0.29 * t2;
            if (tau <= 0.0)
            {
                msg = "辨识得到的时间常数非正";
                return false;
            }
            if (theta < 0.0)
            {
                theta = 0.0;
            }

            Model = new ProcessModel();
            Model.Order = 1;
            Model.Gain = gain;
            Model.DeadTime = theta;
            Model.TimeConstant1 = tau;
            Model.TimeConstant2 = 0.0;
            // NaN marks that no damping ratio applies to a first-order model.
            Model.DampingRatio = double.NaN;
            // R² is measured on the normalized curve, so the 0.8 threshold in TunePID does not
            // depend on gain or units.
            Model.FitQuality = ComputeFitQuality(y, dt, Model);
            return true;
        }

        /// <summary>
        /// 二阶 + 纯滞后辨识: 由超调峰值估算初值, 再以 Nelder-Mead 单纯形最小化残差平方和
        /// 待求参数为 (θ, τn, ζ), 其中 τn = 1/ωn
        /// </summary>
        private bool IdentifySOPDT(out string msg)
        {
            double[] y;
            double dt;
            msg = string.Empty;
            double gain;
            if (!ExtractStepResponse(out y, out dt, out gain, out msg))
            {
                return false;
            }

            int n = y.Length;

            // 超调峰值位置 t_op
            int iPeak = 0;
            double yPeak = y[0];
            // The strict comparison keeps the first index of a repeated maximum; with no overshoot
            // the peak is simply the largest sample.
            for (int i = 1; i < n; i++)
            {
                if (y[i] > yPeak)
                {
                    yPeak = y[i];
                    iPeak = i;
                }
            }

            // 积分面积 I0 = ∫(1 - y)dt
            double i0 = IntegralTrapz(delegate(double t) { return 1.0; }, y, dt, true);

            // 纯滞后起点估算
            double yThresh = 0.02;
            // The dead-time guess is the time the curve first reaches 2%; TimeAtFraction can
            // return a negative time when the first sample is already above 2%, which is reset to
            // zero here.
            double L0 = TimeAtFraction(y, dt, yThresh);
            if (double.IsNaN(L0) || L0 < 0.0)
            {
                L0 = 0.0;
            }

            // ---------- 初值 ----------
            // 若响应有超调, 用峰值反演 ζ; 否则取临界阻尼 ζ = 1
            double zetaInit;
            // Overshoot of 2% or less counts as none. For a peak of 1.163, ln(0.163) = -1.814 and
            // zeta = 1.814 / sqrt(9.870 + 3.291) ≈ 0.5; an overshoot so large that zeta drops
            // below 0.05 starts the search from 0.2.
            if (yPeak > 1.02)
            {
                double lnMp = Math.Log(yPeak - 1.0);
                zetaInit = -lnMp / Math.Sqrt(Math.PI * Math.PI + lnMp * lnMp);
                if (zetaInit < 0.05)
                {
                    zetaInit = 0.2;
                }
                if (zetaInit > 0.95)
                {
                    zetaInit = 0.7;
                }
            }
            else
            {
                zetaInit = 1.0;
            }

            double tauNInit;
            if (zetaInit < 1.0)
            {
                // The peak time is measured from the dead-time guess, floored at one sample to
                // avoid dividing by zero; for zeta 0.5 and a peak 12 time units after L0, omegaD =
                // π/12 ≈ 0.262 and τn ≈ 0.866 / 0.262 ≈ 3.31.
                double tPeak = iPeak * dt;
                double tAxis = Math.Max(dt, tPeak - L0);
                // 峰值时刻 tPeak - L = π / ωd, 故 τn = sqrt(1-ζ²) / ωd
                double omegaD = Math.PI / tAxis;
                tauNInit = Math.Sqrt(1.0 - zetaInit * zetaInit) / omegaD;
            }
            else
            {
                // i0, the area above the normalized curve, equals L + 2ζτn for a settled response,
                // so with ζ = 1 half of i0 - L0 estimates τn: i0 = 25 and L0 = 5 give 10.
                tauNInit = Math.Max(dt, 0.5 * (i0 - L0));
            }

            if (tauNInit <= 0.0)
            {
                tauNInit = Math.Max(dt, i0 / 3.0);
            }

            // ---------- 目标函数 ----------
            Func<double[], double> cost = delegate(double[] p)
            {
                double pL = p[0];
                double pTau = p[1];
                double pZeta = p[2];
                // Out-of-range trial points get a huge cost instead of an exception, so the
                // simplex moves away from negative dead time and from near-zero τn or ζ.
                if (pL < 0.0 || pTau <= 1e-6 || pZeta <= 1e-3)
                {
                    return 1e18;
                }

                double s = 0.0;
                // Each sample weighs equally in the squared-error sum, using the same k*dt time
                // axis as y.
                for (int k = 0; k < n; k++)
                {
                    double model = SimulateSOPDTNorm(pL, pTau, pZeta, k * dt);
                    double e = y[k] - model;
                    s += e * e;
                }
                return s;
            };

            // Nelder-Mead 细化
            double[] v0 = new double[] { L0, tauNInit, zetaInit };
            // Initial steps are dead time 0.3 L0 + dt (at least half a sample), τn 40% plus one
            // sample, and ζ 0.2, so no step is zero even when L0 is 0.
            double[] st0 = new double[] { Math.Max(0.5 * dt, 0.3 * L0 + dt), 0.4 * tauNInit + dt, 0.2 };
            // At most 400 iterations; NelderMead stops earlier once the vertex costs agree.
            double[] best = NelderMead(cost, v0, st0, 400);

            // The clamps keep the result inside the ranges that the cost function accepts.
            double L = Math.Max(0.0, best[0]);
            double tauN = Math.Max(1e-6, best[1]);
            double zeta = Math.Max(1e-3, best[2]);

            // ---------- 换算为模型参数 ----------
            // 欠阻尼: TimeConstant1 保存 τn, TimeConstant2 置零
            // 临界/过阻尼: 换算为两实极点的时间常数
            double T1Phys;
            double T2Phys;
            // Underdamped fits store τn with TimeConstant2 = 0, the marker SimulateNormalized and
            // TuneIMC test. Otherwise, for ζ = 1.25 and τn = 2: root 0.75, T1 = 2/0.5 = 4 and T2 =
            // 2/2 = 1; T1·T2 = τn² and T1 + T2 = 2ζτn, and ζ exactly 1 gives T1 = T2 = τn.
            if (zeta < 1.0)
            {
                T1Phys = tauN;
                T2Phys = 0.0;
            }
            else
            {
                double root = Math.Sqrt(zeta * zeta - 1.0);
                T1Phys = tauN / (zeta - root);
                T2Phys = tauN / (zeta + root);
            }

            Model = new ProcessModel();
            Model.Order = 2;
            Model.Gain = gain;
            Model.DeadTime = L;
            Model.TimeConstant1 = T1Phys;
            Model.TimeConstant2 = T2Phys;
            Model.DampingRatio = zeta;
            // R² uses SimulateNormalized on the converted parameters, not the simulator the cost
            // function used.
            Model.FitQuality = ComputeFitQuality(y, dt, Model);
            return true;
        }

        /// <summary>
        /// 响应曲线上首次不小于目标分数的时刻 (线性插值), 未达到目标分数返回 NaN
        /// </summary>
        private double TimeAtFraction(double[] y, double dt, double frac)
        {
            // The scan starts at 1 because it interpolates from the previous sample; for y[4] =
            // 0.3, y[5] = 0.4, frac 0.353 and dt 2, f = 0.53 and the time is 4.53 * 2 = 9.06. A
            // first sample already at or above frac can give a time outside the first interval,
            // including a negative one.
            for (int i = 1; i < y.Length; i++)
            {
                if (y[i] >= frac)
                {
                    double lo = y[i - 1];
                    double hi = y[i];
                    // A flat step returns the earlier sample's time instead of dividing by zero.
                    double f = Math.Abs(hi - lo) < 1e-12 ? 0.0 : (frac - lo) / (hi - lo);
                    return (i - 1 + f) * dt;
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// 梯形法积分 ∫ factor(t)·y(t) dt, 或 ∫ factor(t)·(1 - y(t)) dt
        /// </summary>
        private double IntegralTrapz(Func<double, double> factor, double[] y, double dt, bool weightOneMinusY)
        {
            // Trapezoids run over t = 0 to (n-1)dt; y = 0, 0.5, 1 with dt 1 and weightOneMinusY
            // gives 0.5*(1+0.5) + 0.5*(0.5+0) = 1.0, and a one-sample array gives 0.
            double s = 0.0;
            int n = y.Length;
            double prev = factor(0.0) * (weightOneMinusY ? (1.0 - y[0]) : y[0]);
            for (int i = 1; i < n; i++)
            {
                double t = i * dt;
                double cur = factor(t) * (weightOneMinusY ? (1.0 - y[i]) : y[i]);
                s += 0.5 * (prev + cur) * dt;
                prev = cur;
            }
            return s;
        }

        /// <summary>
        /// 决定系数 R²: 辨识模型在全采样点上对响应曲线的拟合优度
        /// 用于判断辨识结果是否可信
        /// </summary>
        private double ComputeFitQuality(double[] y, double dt, ProcessModel m)
        {
            // n is at least 20 here because ExtractStepResponse rejects shorter windows.
            int n = y.Length;
            double yMean = 0.0;
            for (int i = 0; i < n; i++)
            {
                yMean += y[i];
            }
            yMean /= n;

            double ssRes = 0.0;
            double ssTot = 0.0;
            for (int i = 0; i < n; i++)
            {
                double model = SimulateNormalized(m, i * dt);
                ssRes += (y[i] - model) * (y[i] - model);
                ssTot += (y[i] - yMean) * (y[i] - yMean);
            }
            // A flat curve has nothing to explain and scores 0, which fails TunePID's 0.8
            // threshold; a model worse than the mean line, with negative R², is also reported as
            // 0.
            if (ssTot < 1e-12)
            {
                return 0.0;
            }
            double r2 = 1.0 - ssRes / ssTot;
            return r2 < 0.0 ? 0.0 : r2;
        }

        /// <summary>
        /// 归一化系统阶跃响应解析式 y(t), t=0 为阶跃时刻
        /// 一阶: y = 1 - exp(-(t-θ)/τ)
        /// 二阶欠阻尼: y = 1 - exp(-ζωn(t-θ))·[cos(ωd(t-θ)) + (ζ/sqrt(1-ζ²))·sin(ωd(t-θ))]
        /// 二阶实极点: G(s)=1/((T1·s+1)(T2·s+1))
        /// </summary>
        private double SimulateNormalized(ProcessModel m, double t)
        {
            // t counts from the start of the window, so the model stays at 0 until its dead time.
            if (t <= m.DeadTime)
            {
                return 0.0;
            }
            double u = t - m.DeadTime;

            if (m.Order == 1)
            {
                return 1.0 - Math.Exp(-u / m.TimeConstant1);
            }

            // 欠阻尼: ζ 存于 DampingRatio, τn = 1/ωn 存于 TimeConstant1
            if (!double.IsNaN(m.DampingRatio) && m.DampingRatio < 1.0 && m.TimeConstant2 <= 0.0)
            {
                // The underdamped form rebuilds ωn from the stored τn; for ζ = 0.5 and τn = 2, ωn
                // = 0.5 and ωd ≈ 0.433.
                double wn = 1.0 / m.TimeConstant1;
                double zeta = m.DampingRatio;
                double wd = wn * Math.Sqrt(1.0 - zeta * zeta);
                return 1.0 - Math.Exp(-zeta * wn * u) *
                    (Math.Cos(wd * u) + zeta / Math.Sqrt(1.0 - zeta * zeta) * Math.Sin(wd * u));
            }

            // 串联一阶 / 过阻尼: G = 1/((τ1·s+1)(τ2·s+1))
            double T1 = m.TimeConstant1;
            double T2 = m.TimeConstant2;
            // With no second constant the order-2 model reduces to a single lag.
            if (T2 <= 0.0)
            {
                return 1.0 - Math.Exp(-u / T1);
            }
            // Equal constants would make the general formula divide by zero, so the repeated-pole
            // form is used; identification yields equal constants when ζ is exactly 1.
            if (Math.Abs(T1 - T2) < 1e-9)
            {
                double tau = T1;
                return 1.0 - (1.0 + u / tau) * Math.Exp(-u / tau);
            }
            return 1.0 - (T1 * Math.Exp(-u / T1) - T2 * Math.Exp(-u / T2)) / (T1 - T2);
        }

        /// <summary>
        /// 归一化二阶 G = ωn²/(s²+2ζωn·s+ωn²), ωn = 1/τn, 在 t 处的单位阶跃响应
        /// 供残差平方和评价调用; 参数以 (θ, τn, ζ) 传入
        /// </summary>
        private double SimulateSOPDTNorm(double theta, double taun, double zeta, double t)
        {
            // It takes raw (θ, τn, ζ), so the cost function can evaluate any trial point without
            // building a ProcessModel.
            if (t <= theta)
            {
                return 0.0;
            }
            double u = t - theta;
            double wn = 1.0 / taun;
            // A band of ±1e-6 around 1 uses the critically damped form, since the underdamped sine
            // factor and the overdamped 1/(τa − τb) both divide by quantities that reach zero at ζ
            // = 1.
            if (zeta < 1.0 - 1e-6)
            {
                // 欠阻尼
                double wd = wn * Math.Sqrt(1.0 - zeta * zeta);
                return 1.0 - Math.Exp(-zeta * wn * u) *
                    (Math.Cos(wd * u) + zeta / Math.Sqrt(1.0 - zeta * zeta) * Math.Sin(wd * u));
            }
            if (zeta <= 1.0 + 1e-6)
            {
                // 临界阻尼
                return 1.0 - (1.0 + wn * u) * Math.Exp(-wn * u);
            }
            // 过阻尼: 两实极点 = ωn·[ζ ∓ sqrt(ζ²-1)]
            // 对应时间常数为
            //   τa = τn / (ζ - sqrt(ζ²-1))
            //   τb = τn / (ζ + sqrt(ζ²-1))
            //   y = 1 - (τa·exp(-u/τa) - τb·exp(-u/τb)) / (τa - τb)
            double sqrt = Math.Sqrt(zeta * zeta - 1.0);
            double tau1 = taun / (zeta - sqrt);
            double tau2 = taun / (zeta + sqrt);
            return 1.0 - (tau1 * Math.Exp(-u / tau1) - tau2 * Math.Exp(-u / tau2)) / (tau1 - tau2);
        }

        /// <summary>
        /// Nelder-Mead 单纯形最小化 (n 维参数), 仅用于 IdentifySOPDT 的小规模参数优化
        /// </summary>
        private double[] NelderMead(Func<double[], double> f, double[] start, double[] step, int maxIter)
        {
            int dim = start.Length;
            // A simplex in dim dimensions has dim + 1 vertices; the SOPDT fit uses 3 parameters
            // and therefore 4 vertices.
            int npt = dim + 1;

            double[][] pts = new double[npt][];
            double[] val = new double[npt];

            // 初始单纯形: 起点 + 沿每个坐标轴偏移一个步长
            for (int i = 0; i < npt; i++)
            {
                // Each vertex is its own copy because the shrink step edits vertex arrays in
                // place.
                pts[i] = (double[])start.Clone();
                if (i > 0)
                {
                    pts[i][i - 1] += step[i - 1];
                }
                val[i] = f(pts[i]);
            }

            for (int iter = 0; iter < maxIter; iter++)
            {
                // 排序, 使得 val[0] 最小、val[npt-1] 最大
                SortSimplex(pts, val);

                double fb = val[npt - 1];
                double fl = val[0];
                // The loop stops when the best and worst costs agree to a relative 1e-12;
                // otherwise it runs the full maxIter.
                if (Math.Abs(fb - fl) <= 1e-12 * (Math.Abs(fl) + 1e-12))
                {
                    break;
                }

                // 形心 (除去最差顶点)
                double[] centroid = new double[dim];
                // The centroid averages the dim best vertices, leaving out the worst.
                for (int i = 0; i < npt - 1; i++)
                {
                    for (int j = 0; j < dim; j++)
                    {
                        centroid[j] += pts[i][j];
                    }
                }
                for (int j = 0; j < dim; j++)
                {
                    centroid[j] /= (npt - 1);
                }

                // worst refers to the vertex array that may be replaced below; it is only read
                // before that replacement.
                double[] worst = pts[npt - 1];

                // 反射
                double[] refl = new double[dim];
                for (int j = 0; j < dim; j++)
                {
                    // Reflection mirrors the worst vertex through the centroid: centroid 2 and
                    // worst 1 give 3.
                    refl[j] = centroid[j] + 1.0 * (centroid[j] - worst[j]);
                }
                double fr = f(refl);

                // A reflection better than the best vertex tries expansion to twice the distance
                // (4 in that example) and keeps whichever of the two costs less.
                if (fr < val[0])
                {
                    // 扩张
                    double[] exp = new double[dim];
                    for (int j = 0; j < dim; j++)
                    {
                        exp[j] = centroid[j] + 2.0 * (refl[j] - centroid[j]);
                    }
                    double fe = f(exp);
                    if (fe < fr)
                    {
                        pts[npt - 1] = exp;
                        val[npt - 1] = fe;
                    }
                    else
                    {
                        pts[npt - 1] = refl;
                        val[npt - 1] = fr;
                    }
                }
                else if (fr < val[npt - 2])
                {
                    // Better than the second-worst but not the best: the reflected point replaces
                    // the worst.
                    pts[npt - 1] = refl;
                    val[npt - 1] = fr;
                }
                else
                {
                    // 内缩
                    double[] con = new double[dim];
                    // Inside contraction moves halfway from the centroid toward the worst vertex,
                    // 1.5 in the example, and is kept only if it beats the worst.
                    for (int j = 0; j < dim; j++)
                    {
                        con[j] = centroid[j] + 0.5 * (worst[j] - centroid[j]);
                    }
                    double fc = f(con);
                    if (fc < val[npt - 1])
                    {
                        pts[npt - 1] = con;
                        val[npt - 1] = fc;
                    }
                    else
                    {
                        // 整体收缩
                        for (int i = 1; i < npt; i++)
                        {
                            for (int j = 0; j < dim; j++)
                            {
                                // Shrinking halves each vertex's distance to the best one, keeps
                                // the best vertex, and costs dim new evaluations.
                                pts[i][j] = pts[0][j] + 0.5 * (pts[i][j] - pts[0][j]);
                            }
                            val[i] = f(pts[i]);
                        }
                    }
                }
            }

            // The final sort puts the lowest cost first; the live vertex array is returned, not a
            // copy.
            SortSimplex(pts, val);
            return pts[0];
        }

        private void SortSimplex(double[][] pts, double[] val)
        {
            // Exchange sort that swaps costs and vertex references together, so each cost stays
            // paired with its point.
            int n = val.Length;
            for (int i = 0; i < n - 1; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if (val[j] < val[i])
                    {
                        double tmpV = val[i];
                        val[i] = val[j];
                        val[j] = tmpV;

                        double[] tmpP = pts[i];
                        pts[i] = pts[j];
                        pts[j] = tmpP;
                    }
                }
            }
        }

        #endregion

        #region 方法-公式组合求解

        /// <summary>
        /// IP and IPD share the gain formulas of PI and PID; only the setpoint weights differ.
        /// </summary>
        private PIDControlMode ToGainBaseMode(PIDControlMode mode)
        {
            switch (mode)
            {
                case PIDControlMode.IPD:
                    return PIDControlMode.PID;
                case PIDControlMode.IP:
                    return PIDControlMode.PI;
                default:
                    // 其余模式保持不变
                    return mode;
            }
        }

        /// <summary>
        /// reason stays empty when the pair is supported; Cohen-Coon and any method not listed
        /// accept every mode.
        /// </summary>
        private bool IsCombinationSupported(TuningMethod method, PIDControlMode baseMode, out string reason)
        {
            reason = string.Empty;
            switch (method)
            {
                case TuningMethod.ZieglerNichols:
                case TuningMethod.ChienHronesReswick:
                    // ZN/CHR 无 PD 公式
                    if (baseMode == PIDControlMode.PD)
                    {
                        reason = string.Format("{0} 无PD整定公式, 建议改用 CohenCoon", method);
                        return false;
                    }
                    return true;
                case TuningMethod.CohenCoon:
                    return true;
                case TuningMethod.InternalModelControl:
                    if (baseMode == PIDControlMode.P || baseMode == PIDControlMode.PD)
                    {
                        reason = string.Format("IMC 仅支持 PI/PID, 不支持 {0}", baseMode);
                        return false;
                    }
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// IPD/IP 模式的设定值权重 b、c 取 0, 其余模式 b=1、c=0
        /// </summary>
        private void SetSetpointWeighting(PIDControlMode mode)
        {
            // c is 0 in both branches; only b depends on the mode.
            if (mode == PIDControlMode.IPD || mode == PIDControlMode.IP)
            {
                Result.SetpointWeightB = 0.0;
                Result.SetpointWeightC = 0.0;
            }
            else
            {
                Result.SetpointWeightB = 1.0;
                Result.SetpointWeightC = 0.0;
            }
        }

        /// <summary>
        /// 有效死区 = max(辨识死区, 0.01·T), 防止接近一阶对象时 (L→0) 增益爆炸
        /// </summary>
        private double EffectiveDeadTime(double T, double L)
        {
            // Example: T = 50 and an identified L = 0.2 give a floor of 0.5, so 0.5 is used; this
            // keeps T/(K·L) finite when L is 0.
            double floor = DeadTimeFloorRatio * T;
            return L < floor ? floor : L;
        }

        private void TuneZieglerNichols(PIDControlMode baseMode)
        {
            double K = Model.Gain;
            double T = Model.TimeConstant1;            // FOPDT T1 或 SOPDT 的 TimeConstant1
            double L = EffectiveDeadTime(T, Model.DeadTime);
            // a = K·L/T; K = 2, L = 5 and T = 50 give a = 0.2, so PID starts at Kc = 6, Ti = 10,
            // Td = 2.5.
            double a = K * L / T;

            switch (baseMode)
            {
                case PIDControlMode.P:
                    // P mode marks "no integral" with Ti = double.MaxValue, while Cohen-Coon and
                    // CHR report 0 for the same case.
                    Result.Kc = 1.0 / a;
                    Result.Ti = double.MaxValue;
                    Result.Td = 0.0;
                    break;
                case PIDControlMode.PI:
                    Result.Kc = 0.9 / a;
                    Result.Ti = 3.33 * L;
                    Result.Td = 0.0;
                    break;
                case PIDControlMode.PID:
                    Result.Kc = 1.2 / a;
                    Result.Ti = 2.0 * L;
                    Result.Td = 0.5 * L;
                    break;
            }

            double scale;
            // Continuing the example at Normal speed: Kc = 6 * 0.44 = 2.64.
            switch (_znSpeed)
            {
                case ControlSpeed.Fast:
                    scale = 1.0;
                    break;
                case ControlSpeed.Slow:
                    scale = 0.26;
                    break;
                default:
                    scale = 0.44;
                    break;
            }
            Result.Kc *= scale;

            // Slow and Normal also lengthen the integral and derivative times, giving Ti = 20 and
            // Td = 4 in the example; Fast keeps the unscaled values.
            if (baseMode == PIDControlMode.PI)
            {
                if (_znSpeed == ControlSpeed.Slow || _znSpeed == ControlSpeed.Normal)
                {
                    Result.Ti *= 1.6;
                }
            }
            if (baseMode == PIDControlMode.PID)
            {
                if (_znSpeed == ControlSpeed.Slow || _znSpeed == ControlSpeed.Normal)
                {
                    Result.Ti *= 2.0;
                    Result.Td *= 1.6;
                }
            }
        }

        private void TuneCohenCoon(PIDControlMode baseMode)
        {
            double K = Model.Gain;
            double T = Model.TimeConstant1;
            double L = EffectiveDeadTime(T, Model.DeadTime);
            // r = L/T and Kpr = T/(K·L); K = 2, T = 50 and L = 5 give r = 0.1 and Kpr = 5, so PI
            // yields Kc ≈ 4.54 and Ti = 5 * 30.3 / 11 ≈ 13.77.
            double r = L / T;
            double Kpr = T / (K * L);

            switch (baseMode)
            {
                case PIDControlMode.P:
                    Result.Kc = Kpr * (1.0 + r / 3.0);
                    // P and PD report Ti = 0 in this method.
                    Result.Ti = 0.0;
                    Result.Td = 0.0;
                    break;
                case PIDControlMode.PI:
                    Result.Kc = Kpr * (0.9 + r / 12.0);
                    Result.Ti = L * (30.0 + 3.0 * r) / (9.0 + 20.0 * r);
                    Result.Td = 0.0;
                    break;
                case PIDControlMode.PD:
                    Result.Kc = Kpr * (1.25 + r / 6.0);
                    Result.Ti = 0.0;
                    Result.Td = L * (6.0 - 2.0 * r) / (22.0 + 3.0 * r);
                    break;
                case PIDControlMode.PID:
                    Result.Kc = Kpr * (1.333 + r / 4.0);
                    Result.Ti = L * (32.0 + 6.0 * r) / (13.0 + 8.0 * r);
                    Result.Td = L * 4.0 / (11.0 + 2.0 * r);
                    break;
            }
        }

        private void TuneCHR(PIDControlMode baseMode)
        {
            double K = Model.Gain;
            double T = Model.TimeConstant1;
            double L = EffectiveDeadTime(T, Model.DeadTime);
            // Kp = T/(K·L); with K = 2, T = 50 and L = 5 it is 5, so regular20Percent PID gives Kc
            // = 6, Ti = 10 and Td = 2.1.
            double Kp = T / (K * L);

            double KcFactor = 0.0;
            double Ti = 0.0;
            double Td = 0.0;

            // Regular rows scale Ti with dead time, servo rows with the time constant; any base
            // mode other than P or PI, which after the support check means PID, takes each row's
            // third set of values.
            switch (_CHRspecification)
            {
                case CHRSpecification.regular0Percent:
                    if (baseMode == PIDControlMode.P)
                    {
                        KcFactor = 0.3;
                    }
                    else if (baseMode == PIDControlMode.PI)
                    {
                        KcFactor = 0.6;
                        Ti = 4.0 * L;
                    }
                    else
                    {
                        KcFactor = 0.95;
                        Ti = 2.4 * L;
                        Td = 0.42 * L;
                    }
                    break;
                case CHRSpecification.regular20Percent:
                    if (baseMode == PIDControlMode.P)
                    {
                        KcFactor = 0.7;
                    }
                    else if (baseMode == PIDControlMode.PI)
                    {
                        KcFactor = 0.7;
                        Ti = 2.3 * L;
                    }
                    else
                    {
                        KcFactor = 1.2;
                        Ti = 2.0 * L;
                        Td = 0.42 * L;
                    }
                    break;
                case CHRSpecification.servo0Percent:
                    if (baseMode == PIDControlMode.P)
                    {
                        KcFactor = 0.3;
                    }
                    else if (baseMode == PIDControlMode.PI)
                    {
                        KcFactor = 0.35;
                        Ti = 1.2 * T;
                    }
                    else
                    {
                        KcFactor = 0.6;
                        Ti = 1.0 * T;
                        Td = 0.5 * L;
                    }
                    break;
                case CHRSpecification.servo20Percent:
                    if (baseMode == PIDControlMode.P)
                    {
                        KcFactor = 0.7;
                    }
                    else if (baseMode == PIDControlMode.PI)
                    {
                        KcFactor = 0.6;
                        Ti = 1.0 * T;
                    }
                    else
                    {
                        KcFactor = 0.95;
                        Ti = 1.35 * T;
                        Td = 0.47 * L;
                    }
                    break;
            }

            Result.Kc = KcFactor * Kp;
            Result.Ti = Ti;
            Result.Td = Td;
        }

        /// <summary>
        /// IMC 整定, 按辨识模型的阶次与阻尼选择公式
        /// </summary>
        private void TuneIMC(PIDControlMode baseMode)
        {
            double K = Model.Gain;
            // IMC uses the identified dead time directly, without the EffectiveDeadTime floor.
            double L = Model.DeadTime;

            // ---------- 等效时间常数 ----------
            // 一阶: T = T1
            // 二阶欠阻尼: T = 2ζτn
            // 二阶实极点: T = T1 + T2
            double T;
            // For an underdamped fit with ζ = 0.5 and τn = 3.31, the equivalent time constant is 2
            // * 0.5 * 3.31 = 3.31.
            if (Model.Order == 1)
            {
                T = Model.TimeConstant1;
            }
            else if (!double.IsNaN(Model.DampingRatio) && Model.DampingRatio < 1.0 && Model.TimeConstant2 <= 0.0)
            {
                T = 2.0 * Model.DampingRatio * Model.TimeConstant1;
            }
            else
            {
                T = Model.TimeConstant1 + Model.TimeConstant2;
            }

            // 期望闭环时间常数下限: 0.1·L, 否则等于用户指定值
            double Tc = Math.Max(0.1 * L, _imcDesiredTimeConstant);
            // 二阶增益公式的分母 K·(Tc+L)
            double denomKc = K * (Tc + L);

            // Example with T = 50, L = 5, K = 2 and Tc = 50 for PID: Kc = 52.5 / 2 / 52.5 = 0.5,
            // Ti = 52.5, Td = 250/105 ≈ 2.38.
            if (Model.Order == 1)
            {
                switch (baseMode)
                {
                    case PIDControlMode.P:
                        // P mode uses the same Kc as PID but reports no integral action through
                        // double.MaxValue.
                        Result.Kc = (T + L / 2.0) / K / (Tc + L / 2.0);
                        Result.Ti = double.MaxValue;
                        Result.Td = 0.0;
                        break;
                    case PIDControlMode.PI:
                        Result.Kc = T / K / (Tc + L);
                        Result.Ti = T;
                        Result.Td = 0.0;
                        break;
                    case PIDControlMode.PID:
                    default:
                        Result.Kc = (T + L / 2.0) / K / (Tc + L / 2.0);
                        Result.Ti = T + L / 2.0;
                        Result.Td = T * L / (2.0 * T + L);
                        break;
                }
                return;
            }

            // ---------- 二阶 ----------
            // 欠阻尼: Kc = 2ζτn/(K·(Tc+L)),  Ti = 2ζτn,  Td = τn/(2ζ)
            if (!double.IsNaN(Model.DampingRatio) &&
                Model.DampingRatio < 1.0 &&
                Model.TimeConstant2 <= 0.0)
            {
                double zeta = Model.DampingRatio;
                // 2ζτn is the underdamped Ti and τn/(2ζ) is Td.
                double tauN = Model.TimeConstant1;
                // This local beta is unrelated to Result.Beta; ζ = 0.5, τn = 4, K = 2, L = 5 and
                // Tc = 50 give 4, so Kc = 4/110 ≈ 0.036, Ti = 4 and, for PID, Td = 4.
                double beta = 2.0 * zeta * tauN;

                Result.Kc = beta / denomKc;
                Result.Ti = beta;
                // Only PID gets a derivative time; P cannot reach here because the IMC support
                // check rejects it.
                Result.Td = baseMode == PIDControlMode.PID ? tauN / (2.0 * zeta) : 0.0;

                if (baseMode == PIDControlMode.PI)
                {
                    // This replaces the model summary that TunePID wrote to Message.
                    Message = "IMC对二阶对象请求PI, 已忽略微分补偿 (Td=0)";
                }
                return;
            }

            // 过阻尼或两实极点: Ti = T1 + T2, Td = T1·T2/(T1 + T2)
            double T1 = Model.TimeConstant1;
            double T2 = Model.TimeConstant2;
            double Treal = T1 + T2;
            // For T1 = 4 and T2 = 1: Ti = 5 and Td = 4/5 = 0.8; the positive-sum test keeps the
            // division defined.
            double TdPole = Treal > 0.0 ? (T1 * T2) / Treal : 0.0;
            Result.Kc = Treal / denomKc;
            Result.Ti = Treal;
            Result.Td = baseMode == PIDControlMode.PID ? TdPole : 0.0;
            if (baseMode == PIDControlMode.PI)
            {
                Message = "IMC对二阶对象请求PI, 已忽略微分补偿 (Td=0)";
            }
        }

        #endregion
    }

    #region 辅助类型

    /// <summary>
    /// 辨识得到的过程传递函数模型
    /// <para>一阶: G(s) = K·exp(−θs)/(T1·s + 1)</para>
    /// <para>二阶: 当 DampingRatio &lt; 1 时为欠阻尼, TimeConstant1 保存 τn = 1/ωn, TimeConstant2 为 0;
    ///              否则 T1、T2 为两实极点的时间常数</para>
    /// </summary>
    public class ProcessModel
    {
        /// <summary>
        /// Order is 1 or 2 after identification and 0 in a fresh instance; all times use the
        /// sample-interval unit.
        /// </summary>
        public int Order { get; set; }
        public double Gain { get; set; }
        public double DeadTime { get; set; }
        public double TimeConstant1 { get; set; }
        public double TimeConstant2 { get; set; }
        /// <summary>
        /// NaN marks "no damping ratio"; the underdamped tests in SimulateNormalized and TuneIMC
        /// need a non-NaN value below 1.
        /// </summary>
        public double DampingRatio { get; set; } = double.NaN;
        /// <summary>
        /// 辨识模型拟合优度 R² = 1 - Σ(y-ŷ)²/Σ(y-ȳ)², 在归一化响应上计算
        /// <see cref="PIDAutoTuner.TunePID"/> 将低于阈值的结果视为不可信
        /// </summary>
        public double FitQuality { get; set; }
    }

    /// <summary>
    /// Stores the results from a call to <c>PIDAutoTuner::TunePID</c>.
    /// </summary>
    public class TuningResult
    {
        /// <summary>
        /// In P mode, Ti is double.MaxValue for Ziegler-Nichols and IMC but 0 for Cohen-Coon and
        /// CHR.
        /// </summary>
        public double Kc { get; set; }
        public double Ti { get; set; }
        public double Td { get; set; }
        /// <summary>
        /// Beta is copied unchanged from the TunePID argument; no formula here reads it.
        /// </summary>
        public double Beta { get; set; }
        /// <summary>
        /// These defaults match what SetSetpointWeighting gives modes other than IP and IPD, and
        /// they are what a failed TunePID leaves.
        /// </summary>
        public double SetpointWeightB { get; set; } = 1.0;
        public double SetpointWeightC { get; set; } = 0.0;

        public TuningResult()
        {
        }

        /// <summary>
        /// 复制另一份整定结果 (含 b/c 权重)
        /// </summary>
        public void CopyFrom(TuningResult source)
        {
            // All six values are copied, so the target also takes the source's Beta and setpoint
            // weights.
            Kc = source.Kc;
            Ti = source.Ti;
            Td = source.Td;
            Beta = source.Beta;
            SetpointWeightB = source.SetpointWeightB;
            SetpointWeightC = source.SetpointWeightC;
        }

        /// <summary>
        /// 相对差异之和, 仅 Kc/Ti/Td 三项参与比较
        /// </summary>
        public double GetDifference(TuningResult refResult)
        {
            double d = 0.0;
            // Each term is the relative difference, capped at the smaller magnitude of the two
            // values; equal values (both 0 in a PI or P result) add nothing. For example,
            // ref Kc = 2 and Kc = 3 give min(0.5, 2) = 0.5.
            d += RelativeDifference(refResult.Kc, Kc);
            d += RelativeDifference(refResult.Ti, Ti);
            d += RelativeDifference(refResult.Td, Td);
            return d;
        }

        private static double RelativeDifference(double reference, double value)
        {
            // Reference 100 and value 50 give min(0.5, 50) = 0.5; a zero reference with a nonzero
            // value divides to infinity, but the cap min(0, |value|) makes the term 0.
            return reference == value ? 0 : Math.Min(Math.Abs((reference - value) / reference), Math.Min(Math.Abs(reference), Math.Abs(value)));
        }
    }

    #endregion
}
