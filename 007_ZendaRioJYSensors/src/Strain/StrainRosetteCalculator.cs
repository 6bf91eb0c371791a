/*
 * Turns raw gauge readings from strain rosettes into derived strain quantities. The constructor
 * fixes three things: the rosette layout, the list of requested outputs and a gauge rotation
 * angle. Calculate reads each row of a sample matrix and splits its columns into groups of three
 * gauges (rectangular, delta) or two (tee). For each group it works out the principal strains,
 * their angle, the maximum shear strain and rotated Cartesian strains, then writes only the
 * requested quantities to the output matrix. The one-dimensional Calculate wraps a single sample
 * as a one-row matrix and hands it to the two-dimensional overload; the fields are set only in the
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace ZendaRio.JY.Sensors.Strain
{
    /// <summary>
    /// 应变花计算器类
    /// </summary>
    public class StrainRosetteCalculator
    {
        /// <summary>
        /// Private copy of the requested outputs; its order fixes the order of output columns
        /// inside each rosette's block, and a duplicate entry simply produces a repeated column.
        /// </summary>
        private List<RosetteMeasurement> _measurements;
        /// <summary>
        /// Selects how many input columns make one rosette and which formulas turn them into
        /// strains.
        /// </summary>
        private RosetteType _rosetteType;
        /// <summary>
        /// Rotation in degrees used only for the Cartesian outputs exx, eyy and exy; the principal
        /// strains and both angles do not depend on it.
        /// </summary>
        private double _gageOrientationAngle;

        /// <summary>
        /// 测量类型属性
        /// </summary>
        public IReadOnlyList<RosetteMeasurement> Measurements
        {
            // Returns a read-only wrapper over the internal list, so callers can read the
            // requested outputs but not change the column layout through it.
            get { return _measurements.AsReadOnly(); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public StrainRosetteCalculator(
            List<RosetteMeasurement> measurements,
            RosetteType rosetteType = RosetteType.Rectangular,
            double gageOrientationAngle = 0.0)
        {
            // A null or empty list is refused because it would give zero output columns per
            // rosette; a plain Exception is thrown.
            if (measurements == null || measurements.Count == 0)
            {
                throw new Exception("测量不能为空！");
            }
            // The list is copied so later changes to the caller's list cannot alter the column
            // layout.
            _measurements = new List<RosetteMeasurement>(measurements);
            _rosetteType = rosetteType;
            _gageOrientationAngle = gageOrientationAngle;
        }

        /// <summary>
        /// 计算方法
        /// </summary>
        public void Calculate(double[] strainValue, ref double[] measurementValues, double scale = 1.0)
        {
            // Packs the vector into a 1 x N matrix; an empty vector gives a matrix with Length 0,
            // which the two-dimensional overload rejects.
            double[,] strainValues = new double[1, strainValue.Length];
            for (int j = 0; j < strainValue.Length; j++)
            {
                strainValues[0, j] = strainValue[j];
            }
            double[,] outData = null;
            // outData starts as null so the two-dimensional overload always allocates it, with one
            // row and rosettes x measurements columns.
            Calculate(strainValues, ref outData, scale);
            // The caller's array is reused when its length already matches; otherwise the ref
            // parameter is replaced with a new array.
            if (measurementValues == null || measurementValues.Length != outData.GetLength(1))
            {
                //输出数据为空或长度不匹配时初始化
                measurementValues = new double[outData.GetLength(1)];
            }
            for (int j = 0; j < measurementValues.Length; j++)
            {
                measurementValues[j] = outData[0, j];
            }
        }

        /// <summary>
        /// 计算方法
        /// </summary>
        public void Calculate(double[,] strainValues, ref double[,] measurementValues, double scale = 1.0)
        {
            // Rejects null and any matrix with a zero dimension, since Length is rows times
            // columns.
            if (strainValues == null || strainValues.Length == 0)
            {
                throw new Exception("应变值不能为空！");
            }

            // Rectangular and delta rosettes need three gauges each and a tee needs two; any other
            // enum value throws before the output is touched.
            int perRosetteChnum = 0;
            switch (_rosetteType)
            {
                case RosetteType.Rectangular: perRosetteChnum = 3; break;
                case RosetteType.Delta: perRosetteChnum = 3; break;
                case RosetteType.Tee: perRosetteChnum = 2; break;
                default:
                    throw new Exception("未知的应变花类型！");
            }

            // Rows are samples, columns are gauge channels grouped rosette by rosette.
            int rowCount = strainValues.GetLength(0);
            int colCount = strainValues.GetLength(1);

            // For example seven columns with a rectangular rosette give 7 % 3 = 1 and throw, while
            // six columns make two rosettes.
            if (colCount % perRosetteChnum != 0)
            {
                throw new Exception("输入数据的通道数必须是每个应变花所需通道数的整数倍！" +
                    "当前输入通道数：" + colCount.ToString() + "，每个应变花所需通道数：" + perRosetteChnum.ToString() + "。");
            }

            //应变花个数
            int rosetteNum = colCount / perRosetteChnum;

            //输出数据的列数
            int totalClOutNum = rosetteNum * _measurements.Count;

            // A matrix of the right shape is reused and each of its cells is overwritten below;
            // otherwise the ref parameter receives a new zeroed matrix and the old one is dropped.
            if (measurementValues == null || measurementValues.GetLength(0) != rowCount || measurementValues.GetLength(1) != totalClOutNum)
            {
                //输出数据为空或维度不匹配时初始化
                measurementValues = new double[rowCount, totalClOutNum];
            }

            // Outer loop over rosettes, inner loop over sample rows; every result variable is
            // reset to zero for each row.
            for (int i_r = 0; i_r < rosetteNum; i_r++)
            {
                //N个应变花
                for (int i_i = 0; i_i < rowCount; i_i++)
                {
                    //每个应变花K行
                    double exx = 0, eyy = 0, exy = 0, e1 = 0, e2 = 0, phi_0 = 0, MaxShStr = 0, PhiAlpha = 0;

                    switch (_rosetteType)
                    {
                        case RosetteType.Rectangular:
                            // Gauges at 0, 45 and 90 degrees sit in consecutive columns of the
                            // rosette's group, each multiplied by scale before use.
                            double eAngle0 = strainValues[i_i, 3 * i_r] * scale;
                            double eAngle45 = strainValues[i_i, 3 * i_r + 1] * scale;
                            double eAngle90 = strainValues[i_i, 3 * i_r + 2] * scale;

                            #region 应变花计算
                            // a and b are the normal strains along the 0 and 90 degree axes, and c
                            // is the shear term rebuilt from the 45 degree gauge.
                            var a = eAngle0;
                            var b = eAngle90;
                            var c = 2 * eAngle45 - eAngle0 - eAngle90;

                            // Mohr's circle centre and radius give the principal strains; readings
                            // 100, 50, 0 give c = 0, mean 50, radius 50, so e1 = 100 and e2 = 0.
                            var mean = (a + b) / 2;
                            var radius = Math.Sqrt(Math.Pow(a - b, 2) + Math.Pow(c, 2)) / 2;
                            e1 = mean + radius;
                            e2 = mean - radius;

                            // When a and b are about equal, the angle is fixed at 45 degrees, or
                            // -45 for a negative shear term, instead of coming from Atan2 with a
                            // near-zero x.
                            if (Math.Abs(a - b) < 1e-10)
                            {
                                phi_0 = c < 0 ? -45 : 45;
                            }
                            else
                            {
                                // Half the Mohr angle in degrees. With readings 0, 50, 0 the
                                // equality branch above runs instead: c = 100, so the angle is 45,
                                // radius 50, e1 = 50 and e2 = -50.
                                phi_0 = 0.5 * Math.Atan2(c, (a - b)) * 180 / Math.PI;
                            }
                            
                            // The maximum shear strain is the difference e1 - e2, which is 2 *
                            // radius.
                            MaxShStr = 2 * radius;
                            // The maximum shear direction is taken 45 degrees from the principal
                            // direction.
                            PhiAlpha = phi_0 + 45.0;
                            // Strain transformation by the gauge orientation: at 0 degrees exx =
                            // a, eyy = b and exy = c; at 90 degrees a and b swap and exy becomes
                            // -c.
                            var phi_re = _gageOrientationAngle * Math.PI / 180.0;
                            var cos = Math.Cos(phi_re);
                            var sin = Math.Sin(phi_re);
                            exx = a * cos * cos + b * sin * sin + c * sin * cos;
                            eyy = a * sin * sin + b * cos * cos - c * sin * cos;
                            exy = 2 * (b - a) * sin * cos + c * (cos * cos - sin * sin);
                            #endregion

                            break;
                        case RosetteType.Delta:

                            // Delta gauges at 0, 60 and 120 degrees are turned into
                            // rectangular-style terms: a0 is the 0 degree reading, b0 the strain
                            // at 90 degrees and c0 the shear term.
                            double delta0 = strainValues[i_i, 3 * i_r] * scale;
                            double delta60 = strainValues[i_i, 3 * i_r + 1] * scale;
                            double delta120 = strainValues[i_i, 3 * i_r + 2] * scale;

                            var a0 = delta0;
                            // Three equal readings of 100 give b0 = (2 * 200 - 100) / 3 = 100 and
                            // c0 = 0, so the radius is 0, e1 = e2 = 100 and the angle falls back
                            // to 45.
                            var b0 = (2 * (delta60 + delta120) - delta0) / 3;
                            var c0 = 2 * (delta60 - delta120) / Math.Sqrt(3);

                            var mean0 = (a0 + b0) / 2;
                            var radius0 = Math.Sqrt(Math.Pow(a0 - b0, 2) + Math.Pow(c0, 2)) / 2;
                            e1 = mean0 + radius0;
                            e2 = mean0 - radius0;

                            if (Math.Abs(a0 - b0) < 1e-10)
                            {
                                // As for the rectangular rosette, a0 and b0 are the normal strains
                                // along the axes, so the fallback angle is 45 degrees or -45.
                                phi_0 = c0 < 0 ? -45 : 45;
                            }
                            else
                            {
                                phi_0 = 0.5 * Math.Atan2(c0, (a0 - b0)) * 180 / Math.PI;
                            }

                            // From here the delta branch repeats the rectangular steps with its
                            // own variables.
                            MaxShStr = 2 * radius0;
                            PhiAlpha = phi_0 + 45.0;
                            var phi_re0 = _gageOrientationAngle * Math.PI / 180.0;
                            var cos0 = Math.Cos(phi_re0);
                            var sin0 = Math.Sin(phi_re0);
                            exx = a0 * cos0 * cos0 + b0 * sin0 * sin0 + c0 * sin0 * cos0;
                            eyy = a0 * sin0 * sin0 + b0 * cos0 * cos0 - c0 * sin0 * cos0;
                            exy = 2 * (b0 - a0) * sin0 * cos0 + c0 * (cos0 * cos0 - sin0 * sin0);

                            break;
                        case RosetteType.Tee:

                            if (strainValues.GetLength(1) >= 2)
                            {
                                // Tee gauges use two columns per rosette at 0 and 90 degrees and
                                // have no shear term, so c_ stays 0.
                                double eAngle00 = strainValues[i_i, 2 * i_r] * scale;
                                double eAngle90_ = strainValues[i_i, 2 * i_r + 1] * scale;

                                #region 应变花计算
                                var a_ = eAngle00;
                                var b_ = eAngle90_;
                                var c_ = 0;

                                // e1 and e2 are the larger and smaller readings and the shear
                                // strain is their distance; readings 30 and 80 give e1 = 80, e2 =
                                // 30, angle 90 and shear 50.
                                e1 = Math.Max(a_, b_);
                                e2 = Math.Min(a_, b_);
                                phi_0 = b_ > a_ ? 90 : 0;
                                MaxShStr = Math.Abs(a_ - b_);
                                // With no shear term the principal strain angle follows the larger
                                // gauge (0 or 90); the maximum shear angle is fixed at 45.
                                PhiAlpha = 45.0;

                                var phi_re_ = _gageOrientationAngle * Math.PI / 180.0;
                                var cos_ = Math.Cos(phi_re_);
                                var sin_ = Math.Sin(phi_re_);
                                exx = a_ * cos_ * cos_ + b_ * sin_ * sin_ + c_ * sin_ * cos_;
                                eyy = a_ * sin_ * sin_ + b_ * cos_ * cos_ - c_ * sin_ * cos_;
                                exy = 2 * (b_ - a_) * sin_ * cos_ + c_ * (cos_ * cos_ - sin_ * sin_);
                                #endregion

                            }
                            break;
                        default:
                            break;
                    }

                    // Each requested quantity goes to column j + M * i_r, where M is the
                    // measurement count; with two rosettes and three measurements, rosette 1's
                    // first value lands in column 3.
                    for (int j = 0; j < _measurements.Count; j++)
                    {
                        switch (_measurements[j])
                        {
                            case RosetteMeasurement.PrincipalStrain1:
                                measurementValues[i_i, j + _measurements.Count * i_r] = e1;
                                break;
                            case RosetteMeasurement.PrincipalStrain2:
                                measurementValues[i_i, j + _measurements.Count * i_r] = e2;
                                break;
                            // The principal angle is wrapped into [-180, 180) by whole turns of
                            // 360 degrees.
                            case RosetteMeasurement.PrincipalStrainAngle:
                                measurementValues[i_i, j + _measurements.Count * i_r] = phi_0;
                                while (measurementValues[i_i, j + _measurements.Count * i_r] >= 180.0)
                                {
                                    measurementValues[i_i, j + _measurements.Count * i_r] -= 360.0;
                                }
                                while (measurementValues[i_i, j + _measurements.Count * i_r] < -180.0)
                                {
                                    measurementValues[i_i, j + _measurements.Count * i_r] += 360.0;
                                }
                                break;
                            case RosetteMeasurement.CartesianStrainX:
                                measurementValues[i_i, j + _measurements.Count * i_r] = exx;
                                break;
                            case RosetteMeasurement.CartesianStrainY:
                                measurementValues[i_i, j + _measurements.Count * i_r] = eyy;
                                break;
                            case RosetteMeasurement.CartesianShearStrainXY:
                                measurementValues[i_i, j + _measurements.Count * i_r] = exy;
                                break;
                            case RosetteMeasurement.MaximumShearStrain:
                                measurementValues[i_i, j + _measurements.Count * i_r] = MaxShStr;
                                break;
                            // The shear angle is wrapped into [-125, 225) by whole turns of 360
                            // degrees.
                            case RosetteMeasurement.MaximumShearStrainAngle:
                                measurementValues[i_i, j + _measurements.Count * i_r] = PhiAlpha;
                                while (measurementValues[i_i, j + _measurements.Count * i_r] >= 225.0)
                                {
                                    measurementValues[i_i, j + _measurements.Count * i_r] -= 360.0;
                                }
                                while (measurementValues[i_i, j + _measurements.Count * i_r] < -125.0)
                                {
                                    measurementValues[i_i, j + _measurements.Count * i_r] += 360.0;
                                }
                                break;
                            // A measurement value outside the listed cases writes 0, so its column
                            // is still filled.
                            default:
                                measurementValues[i_i, j + _measurements.Count * i_r] = 0;
                                break;
                        }
                    }
                }
            }
        }
    }
}
