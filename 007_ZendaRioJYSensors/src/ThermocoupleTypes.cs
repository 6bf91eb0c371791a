/*
 * Converts thermocouple voltages to temperatures with piecewise polynomials, one set of tables per
 * thermocouple type. Each sealed type class passes its forward (degC to mV) and inverse (mV to
 * degC) segment arrays to the generic base. The base makes one static instance of that type
 * through new T() and uses it in the static VoltToTemperature methods. Those methods scale volts
 * to millivolts, add the cold-junction emf taken from the forward function, then evaluate the
 * inverse function. In both directions the first segment whose closed range holds the input is
 * used, and an input outside every range gives NaN. Type K overrides the forward function to add
 * an exponential term.
 */
using System;

namespace ZendaRio.JY.Sensors
{
    /// <summary>
    /// One piece of a NIST ITS-90 thermocouple reference function (temperature in degC, emf in
    /// mV): the range it covers and its polynomial coefficients, lowest power first.
    /// </summary>
    internal struct ThermocoupleSegment
    {
        /// <summary>
        /// Forward segments fill only Tmin and Tmax and are tested on those. Inverse segments fill
        /// all four fields but are tested only on Vmin and Vmax.
        /// </summary>
        public ThermocoupleParameter Range;
        /// <summary>
        /// Coefficients[i] multiplies x to the power i.
        /// </summary>
        public double[] Coefficients;

        /// <summary>
        /// Horner's scheme, run from the highest power down. For coefficients {1, 2, 3} at x = 2:
        /// sum goes 3, then 3*2+2 = 8, then 8*2+1 = 17, which equals 1 + 2*2 + 3*4. An empty array
        /// gives 0.
        /// </summary>
        public double Evaluate(double x)
        {
            double sum = 0;
            for (int i = Coefficients.Length - 1; i >= 0; i--)
            {
                sum = sum * x + Coefficients[i];
            }
            return sum;
        }
    }

    /// <summary>
    /// Converts thermocouple voltages with the NIST ITS-90 reference functions of type T: the
    /// inverse function gives the temperature, the forward function the emf of the cold junction.
    /// </summary>
    internal abstract class ThermocoupleConverter<T> where T : ThermocoupleConverter<T>, new()
    {
        /// <summary>
        /// There is one instance for each closed generic type, built through new T() when a static
        /// member is first used. The constraint T : ThermocoupleConverter&lt;T&gt;, new() lets the
        /// base construct its own subclass, whose constructor supplies the tables.
        /// </summary>
        private static readonly T Table = new T();

        /// <summary>
        /// The order of entries matters: the lookups return the first segment whose range matches,
        /// so at a shared boundary the earlier segment wins.
        /// </summary>
        private readonly ThermocoupleSegment[] _forward;
        private readonly ThermocoupleSegment[] _inverse;

        /// <summary>
        /// The arrays are kept by reference as passed. Every subclass passes freshly built arrays
        /// literals.
        /// </summary>
        protected ThermocoupleConverter(ThermocoupleSegment[] forward, ThermocoupleSegment[] inverse)
        {
            _forward = forward;
            _inverse = inverse;
        }

        /// <summary>
        /// Converts a voltage in volts to degC. With enableCJC the reference junction is at
        /// cjcValue degC and its emf is added before the inverse function; without it the
        /// reference junction is at 0 degC. Values outside the ranges of the functions give NaN.
        /// </summary>
        public static double VoltToTemperature(double voltValue, bool enableCJC, double cjcValue)
        {
            // The cold-junction emf is the forward function at cjcValue, in mV. If cjcValue lies
            // outside the forward ranges, this is NaN, and NaN carries through the sum into the
            // inverse lookup, whose range tests all fail, so the result is NaN.
            double cjcEmf = enableCJC ? Table.TemperatureToEmf(cjcValue) : 0;
            // Multiplying by 1000 turns volts into mV, the unit of the tables. For example, 0.002
            // V becomes 2.0 mV, and the junction's emf is added before the inverse function gives
            // degC.
            return Table.EmfToTemperature(voltValue * 1000.0 + cjcEmf);
        }

        /// <summary>
        /// Computes the cold-junction emf once and reuses it for every sample. An empty input gives
        /// an empty result, and a null array throws when its Length is read.
        /// </summary>
        public static double[] VoltToTemperature(double[] voltValues, bool enableCJC, double cjcValue)
        {
            double cjcEmf = enableCJC ? Table.TemperatureToEmf(cjcValue) : 0;
            double[] temperatures = new double[voltValues.Length];
            for (int i = 0; i < voltValues.Length; i++)
            {
                temperatures[i] = Table.EmfToTemperature(voltValues[i] * 1000.0 + cjcEmf);
            }
            return temperatures;
        }

        /// <summary>
        /// Reference function: emf in mV of a junction at temperature degC against 0 degC.
        /// </summary>
        internal virtual double TemperatureToEmf(double temperature)
        {
            // Ranges are closed at both ends. For type B, 630.615 degC falls in both forward
            // segments and is evaluated by the first one.
            foreach (var segment in _forward)
            {
                if (temperature >= segment.Range.Tmin && temperature <= segment.Range.Tmax)
                {
                    return segment.Evaluate(temperature);
                }
            }
            // Reached for temperatures outside every forward segment, and for NaN input, since
            // every comparison with NaN is false.
            return double.NaN;
        }

        /// <summary>
        /// Tmin and Tmax of inverse segments are never consulted here. At a boundary such as 42.919
        /// mV for type J, the 0 to 760 degC segment is used because it comes first.
        /// </summary>
        internal double EmfToTemperature(double emf)
        {
            foreach (var segment in _inverse)
            {
                if (emf >= segment.Range.Vmin && emf <= segment.Range.Vmax)
                {
                    return segment.Evaluate(emf);
                }
            }
            // Below the lowest Vmin or above the highest Vmax, for example under 0.291 mV for type
            // B, no segment matches and the result is NaN.
            return double.NaN;
        }

        /// <summary>
        /// Vmin and Vmax are left unset. That is harmless, because forward lookups only test Tmin
        /// and Tmax.
        /// </summary>
        protected static ThermocoupleSegment Forward(double tmin, double tmax, params double[] coefficients)
        {
            return new ThermocoupleSegment { Range = new ThermocoupleParameter { Tmin = tmin, Tmax = tmax }, Coefficients = coefficients };
        }

        /// <summary>
        /// The params array becomes the segment's coefficient array directly.
        /// </summary>
        protected static ThermocoupleSegment Inverse(double tmin, double tmax, double vmin, double vmax, params double[] coefficients)
        {
            return new ThermocoupleSegment { Range = new ThermocoupleParameter { Tmin = tmin, Tmax = tmax, Vmin = vmin, Vmax = vmax }, Coefficients = coefficients };
        }
    }

    /// <summary>
    /// Type B: NIST ITS-90 reference function and its inverse.
    /// </summary>
    internal sealed class TC_TypeB : ThermocoupleConverter<TC_TypeB>
    {
        /// <summary>
        /// Forward tables span 0 to 1820 degC. Inverse tables span only 0.291 to 13.82 mV (250 to
        /// 1820 degC), so lower voltages, including 0 mV, convert to NaN.
        /// </summary>
        public TC_TypeB() : base(new[]
        {
            Forward(0.0, 630.615,
                0.0, -0.00024650818346, 5.9040421171e-06, -1.3257931636e-09,
                1.5668291901e-12, -1.694452924e-15, 6.2990347094e-19),
            Forward(630.615, 1820.0,
                -3.8938168621, 0.02857174747, -8.4885104785e-05, 1.5785280164e-07,
                -1.6835344864e-10, 1.1109794013e-13, -4.4515431033e-17, 9.8975640821e-21,
                -9.3791330289e-25)
        }, new[]
        {
            Inverse(250.0, 700.0, 0.291, 2.431,
                98.423321, 699.715, -847.65304, 1005.2644,
                -833.45952, 455.08542, -155.23037, 29.88675,
                -2.474286),
            Inverse(700.0, 1820.0, 2.431, 13.82,
                213.15071, 285.10504, -52.742887, 9.9160804,
                -1.2965303, 0.1119587, -0.0060625199, 0.00018661696,
                -2.4878585e-06)
        })
        {
        }
    }

    /// <summary>
    /// Type E: NIST ITS-90 reference function and its inverse.
    /// </summary>
    internal sealed class TC_TypeE : ThermocoupleConverter<TC_TypeE>
    {
        /// <summary>
        /// Forward tables reach down to -270 degC, but inverse tables start at -8.825 mV (-200
        /// degC). A cold junction can therefore be converted below the lowest temperature a voltage
        /// converts to.
        /// </summary>
        public TC_TypeE() : base(new[]
        {
            Forward(-270.0, 0.0,
                0.0, 0.058665508708, 4.5410977124e-05, -7.7998048686e-07,
                -2.5800160843e-08, -5.9452583057e-10, -9.3214058667e-12, -1.0287605534e-13,
                -8.0370123621e-16, -4.3979497391e-18, -1.6414776355e-20, -3.9673619516e-23,
                -5.5827328721e-26, -3.4657842013e-29),
            Forward(0.0, 1000.0,
                0.0, 0.05866550871, 4.5032275582e-05, 2.8908407212e-08,
                -3.3056896652e-10, 6.502440327e-13, -1.9197495504e-16, -1.2536600497e-18,
                2.1489217569e-21, -1.4388041782e-24, 3.5960899481e-28)
        }, new[]
        {
            Inverse(-200.0, 0.0, -8.825, 0.0,
                0.0, 16.977288, -0.4351497, -0.15859697,
                -0.092502871, -0.026084314, -0.0041360199, -0.0003403403,
                -1.156489e-05),
            Inverse(0.0, 1000.0, 0.0, 76.373,
                0.0, 17.057035, -0.23301759, 0.0065435585,
                -7.3562749e-05, -1.7896001e-06, 8.4036165e-08, -1.3735879e-09,
                1.0629823e-11, -3.2447087e-14)
        })
        {
        }
    }

    /// <summary>
    /// Type J: NIST ITS-90 reference function and its inverse.
    /// </summary>
    internal sealed class TC_TypeJ : ThermocoupleConverter<TC_TypeJ>
    {
        /// <summary>
        /// The inverse function has three segments, meeting at 0 mV and at 42.919 mV (760 degC).
        /// The forward function changes polynomial at 760 degC.
        /// </summary>
        public TC_TypeJ() : base(new[]
        {
            Forward(-210.0, 760.0,
                0.0, 0.050381187815, 3.047583693e-05, -8.568106572e-08,
                1.3228195295e-10, -1.7052958337e-13, 2.0948090697e-16, -1.2538395336e-19,
                1.5631725697e-23),
            Forward(760.0, 1200.0,
                296.45625681, -1.4976127786, 0.0031787103924, -3.1847686701e-06,
                1.5720819004e-09, -3.0691369056e-13)
        }, new[]
        {
            Inverse(-210.0, 0.0, -8.095, 0.0,
                0.0, 19.528268, -1.2286185, -1.0752178,
                -0.59086933, -0.17256713, -0.028131513, -0.002396337,
                -8.3823321e-05),
            Inverse(0.0, 760.0, 0.0, 42.919,
                0.0, 19.78425, -0.2001204, 0.01036969,
                -0.0002549687, 3.585153e-06, -5.344285e-08, 5.09989e-10),
            Inverse(760.0, 1200.0, 42.919, 69.553,
                -3113.58187, 300.543684, -9.9477323, 0.17027663,
                -0.00143033468, 4.73886084e-06)
        })
        {
        }
    }

    /// <summary>
    /// Type K: NIST ITS-90 reference function and its inverse.
    /// </summary>
    internal sealed class TC_TypeK : ThermocoupleConverter<TC_TypeK>
    {
        /// <summary>
        /// The constant term -0.017600413686 of the 0 to 1372 degC polynomial is offset by the
        /// exponential term added in TemperatureToEmf, so 0 degC still maps to about 0 mV.
        /// </summary>
        public TC_TypeK() : base(new[]
        {
            Forward(-270.0, 0.0,
                0.0, 0.039450128025, 2.3622373598e-05, -3.2858906784e-07,
                -4.9904828777e-09, -6.7509059173e-11, -5.7410327428e-13, -3.1088872894e-15,
                -1.0451609365e-17, -1.9889266878e-20, -1.6322697486e-23),
            Forward(0.0, 1372.0,
                -0.017600413686, 0.038921204975, 1.8558770032e-05, -9.9457592874e-08,
                3.1840945719e-10, -5.6072844889e-13, 5.6075059059e-16, -3.2020720003e-19,
                9.7151147152e-23, -1.2104721275e-26)
        }, new[]
        {
            Inverse(-200.0, 0.0, -5.891, 0.0,
                0.0, 25.173462, -1.1662878, -1.0833638,
                -0.8977354, -0.37342377, -0.086632643, -0.010450598,
                -0.00051920577),
            Inverse(0.0, 500.0, 0.0, 20.644,
                0.0, 25.08355, 0.07860106, -0.2503131,
                0.0831527, -0.01228034, 0.0009804036, -4.41303e-05,
                1.057734e-06, -1.052755e-08),
            Inverse(500.0, 1372.0, 20.644, 54.886,
                -131.8058, 48.30222, -1.646031, 0.05464731,
                -0.0009650715, 8.802193e-06, -3.11081e-08)
        })
        {
        }

        /// <summary>
        /// From 0 degC up, the type K reference function adds a0 * exp(a1 * (t - a2)^2) to the
        /// polynomial.
        /// </summary>
        internal override double TemperatureToEmf(double temperature)
        {
            // The base lookup returns NaN above 1372 degC or below -270 degC. NaN plus the
            // exponential term stays NaN.
            double emf = base.TemperatureToEmf(temperature);
            // For example, at 0 degC: (0 - 126.9686)^2 is about 16120.8, times -1.183432e-4 gives
            // about -1.9078, exp of that is about 0.1484, and times 0.1185976 gives about 0.0176
            // mV. This cancels the polynomial's constant term. At 126.9686 degC the full 0.1185976
            // mV is added. A NaN temperature fails the test and returns the base result unchanged.
            return temperature >= 0 ? emf + 0.1185976 * Math.Exp(-1.183432E-04 * Math.Pow(temperature - 126.9686, 2)) : emf;
        }
    }

    /// <summary>
    /// Type N: NIST ITS-90 reference function and its inverse.
    /// </summary>
    internal sealed class TC_TypeN : ThermocoupleConverter<TC_TypeN>
    {
        /// <summary>
        /// The inverse function covers -3.99 to 47.513 mV (-200 to 1300 degC) in three segments
        /// joined at 0 mV and 20.613 mV.
        /// </summary>
        public TC_TypeN() : base(new[]
        {
            Forward(-270.0, 0.0,
                0.0, 0.026159105962, 1.0957484228e-05, -9.3841111554e-08,
                -4.6412039759e-11, -2.6303357716e-12, -2.2653438003e-14, -7.6089300791e-17,
                -9.3419667835e-20),
            Forward(0.0, 1300.0,
                0.0, 0.025929394601, 1.571014188e-05, 4.3825627237e-08,
                -2.5261169794e-10, 6.4311819339e-13, -1.0063471519e-15, 9.9745338992e-19,
                -6.0863245607e-22, 2.0849229339e-25, -3.0682196151e-29)
        }, new[]
        {
            Inverse(-200.0, 0.0, -3.99, 0.0,
                0.0, 38.436847, 1.1010485, 5.2229312,
                7.2060525, 5.8488586, 2.7754916, 0.77075166,
                0.11582665, 0.0073138868),
            Inverse(0.0, 600.0, 0.0, 20.613,
                0.0, 38.6896, -1.08267, 0.0470205,
                -2.12169e-06, -0.000117272, 5.3928e-06, -7.98156e-08),
            Inverse(600.0, 1300.0, 20.613, 47.513,
                19.72485, 33.00943, -0.3915159, 0.009855391,
                -0.0001274371, 7.767022e-07)
        })
        {
        }
    }

    /// <summary>
    /// Type R: NIST ITS-90 reference function and its inverse.
    /// </summary>
    internal sealed class TC_TypeR : ThermocoupleConverter<TC_TypeR>
    {
        /// <summary>
        /// The inverse emf ranges 1.923 to 13.228 mV and 11.361 to 19.739 mV overlap. Between
        /// 11.361 and 13.228 mV the earlier, 250 to 1200 degC, segment is the one evaluated.
        /// </summary>
        public TC_TypeR() : base(new[]
        {
            Forward(-50.0, 1064.18,
                0.0, 0.00528961729765, 1.39166589782e-05, -2.38855693017e-08,
                3.56916001063e-11, -4.62347666298e-14, 5.00777441034e-17, -3.73105886191e-20,
                1.57716482367e-23, -2.81038625251e-27),
            Forward(1064.18, 1664.5,
                2.95157925316, -0.00252061251332, 1.59564501865e-05, -7.64085947576e-09,
                2.05305291024e-12, -2.93359668173e-16),
            Forward(1664.5, 1768.1,
                152.232118209, -0.268819888545, 0.000171280280471, -3.45895706453e-08,
                -9.34633971046e-15)
        }, new[]
        {
            Inverse(-50.0, 250.0, -0.226, 1.923,
                0.0, 188.9138, -93.83529, 130.68619,
                -227.0358, 351.45659, -389.539, 282.39471,
                -126.07281, 31.353611, -3.3187769),
            Inverse(250.0, 1200.0, 1.923, 13.228,
                13.34584505, 147.2644573, -18.44024844, 4.031129726,
                -0.624942836, 0.06468412046, -0.004458750426, 0.0001994710149,
                -5.31340179e-06, 6.481976217e-08),
            Inverse(1064.0, 1664.5, 11.361, 19.739,
                -81.99599416, 155.3962042, -8.342197663, 0.4279433549,
                -0.0119157791, 0.0001492290091),
            Inverse(1664.5, 1768.1, 19.739, 21.103,
                34061.77836, -7023.729171, 558.2903813, -19.52394635,
                0.2560740231)
        })
        {
        }
    }

    /// <summary>
    /// Type S: NIST ITS-90 reference function and its inverse.
    /// </summary>
    internal sealed class TC_TypeS : ThermocoupleConverter<TC_TypeS>
    {
        /// <summary>
        /// As for type R, the inverse emf ranges overlap between 10.332 and 11.95 mV, and the
        /// earlier segment listed is used there.
        /// </summary>
        public TC_TypeS() : base(new[]
        {
            Forward(-50.0, 1064.18,
                0.0, 0.00540313308631, 1.2593428974e-05, -2.32477968689e-08,
                3.22028823036e-11, -3.31465196389e-14, 2.55744251786e-17, -1.25068871393e-20,
                2.71443176145e-24),
            Forward(1064.18, 1664.5,
                1.32900444085, 0.00334509311344, 6.54805192818e-06, -1.64856259209e-09,
                1.29989605174e-14),
            Forward(1664.5, 1768.1,
                146.628232636, -0.258430516752, 0.000163693574641, -3.30439046987e-08,
                -9.43223690612e-15)
        }, new[]
        {
            Inverse(-50.0, 250.0, -0.235, 1.874,
                0.0, 184.94946, -80.0504062, 102.23743,
                -152.248592, 188.821343, -159.085941, 82.302788,
                -23.4181944, 2.7978626),
            Inverse(250.0, 1200.0, 1.874, 11.95,
                12.91507177, 146.6298863, -15.34713402, 3.145945973,
                -0.4163257839, 0.03187963771, -0.0012916375, 2.183475087e-05,
                -1.447379511e-07, 8.211272125e-09),
            Inverse(1064.0, 1664.5, 10.332, 17.536,
                -80.87801117, 162.1573104, -8.536869453, 0.4719686976,
                -0.01441693666, 0.000208161889),
            Inverse(1664.5, 1768.1, 17.536, 18.693,
                53338.75126, -12358.92298, 1092.657613, -42.65693686,
                0.624720542)
        })
        {
        }
    }

    /// <summary>
    /// Type T: NIST ITS-90 reference function and its inverse.
    /// </summary>
    internal sealed class TC_TypeT : ThermocoupleConverter<TC_TypeT>
    {
        /// <summary>
        /// Forward tables span -270 to 400 degC. Inverse tables span -5.603 to 20.872 mV (-200 to
        /// 400 degC).
        /// </summary>
        public TC_TypeT() : base(new[]
        {
            Forward(-270.0, 0.0,
                0.0, 0.038748106364, 4.4194434347e-05, 1.1844323105e-07,
                2.0032973554e-08, 9.0138019559e-10, 2.2651156593e-11, 3.6071154205e-13,
                3.8493939883e-15, 2.8213521925e-17, 1.4251594779e-19, 4.8768662286e-22,
                1.079553927e-24, 1.3945027062e-27, 7.9795153927e-31),
            Forward(0.0, 400.0,
                0.0, 0.038748106364, 3.329222788e-05, 2.0618243404e-07,
                -2.1882256846e-09, 1.0996880928e-11, -3.0815758772e-14, 4.547913529e-17,
                -2.7512901673e-20)
        }, new[]
        {
            Inverse(-200.0, 0.0, -5.603, 0.0,
                0.0, 25.949192, -0.21316967, 0.79018692,
                0.42527777, 0.13304473, 0.020241446, 0.0012668171),
            Inverse(0.0, 400.0, 0.0, 20.872,
                0.0, 25.928, -0.7602961, 0.04637791,
                -0.002165394, 6.048144e-05, -7.293422e-07)
        })
        {
        }
    }
}
