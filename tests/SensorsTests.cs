/*
 * Checks the sensor library with xUnit facts: thermocouple conversion from EMF to temperature,
 * principal strains from rectangular, delta and tee rosettes, and TEDS decoding. For the TEDS
 * facts, the nested TedsWriter builds a bit stream field by field and packs it into checksummed
 * pages. Those pages go to the TEDS constructor, and the basic fields, user data or a calibration
 * template are then read back through the template wrapper classes. Each fact builds its own
 * inputs, and no state is shared between facts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZendaRio.JY.Sensors;
using ZendaRio.JY.Sensors.Strain;
using ZendaRio.JY.Sensors.TEDS;
using ZendaRio.JY.Sensors.TEDS.CalibrationTEDS;

public class SensorsTests
{
    [Fact]
    public void Thermocouple_ConvertsNistReferenceEmfOfEveryType()
    {
        // NIST ITS-90 table values in mV, reference junction at 0 degC.
        var cases = new (ThermocoupleType Type, double MilliVolt, double Celsius)[]
        {
            (ThermocoupleType.TypeB, 4.834, 1000), (ThermocoupleType.TypeE, 76.373, 1000),
            (ThermocoupleType.TypeJ, 27.393, 500), (ThermocoupleType.TypeK, 41.276, 1000),
            (ThermocoupleType.TypeK, -5.891, -200), (ThermocoupleType.TypeN, 36.256, 1000),
            (ThermocoupleType.TypeR, 10.506, 1000), (ThermocoupleType.TypeS, 9.587, 1000),
            (ThermocoupleType.TypeT, 9.288, 200), (ThermocoupleType.TypeJ, 57.953, 1000),
        };
        foreach (var c in cases)
        {
            // The EMF is divided by 1000 because Convert takes volts. The false flag turns
            // cold-junction compensation off, and 0.1 degC is the allowed error.
            Assert.Equal(c.Celsius, Thermocouple.Convert(c.Type, c.MilliVolt / 1000, false), 0.1);
        }
    }

    [Fact]
    public void Thermocouple_ArrayAddsColdJunctionEmf()
    {
        // K: 100 degC is 4.096 mV, 25 degC is 1.000 mV; a junction at 25 degC leaves 3.096 mV.
        double[] t = Thermocouple.Convert(ThermocoupleType.TypeK, new[] { 0.003096, 0.0, 0.1 }, true, 25);
        // The 3.096 mV reading plus 1.000 mV for the 25 degC junction gives 4.096 mV, which reads
        // as 100 degC. A zero reading comes back as the junction temperature itself.
        Assert.Equal(100, t[0], 0.1);
        Assert.Equal(25, t[1], 0.1);
        // 0.1 V is far beyond the type K table, so that element comes back as NaN and the call
        // does not throw.
        Assert.True(double.IsNaN(t[2]));
        // Without compensation the same 3.096 mV reads as 75.88 degC, not 100 - 25, because EMF is
        // not linear in temperature.
        Assert.Equal(75.88, Thermocouple.Convert(ThermocoupleType.TypeK, 0.003096, false), 0.05);
    }

    static double[] Rosette(RosetteType type, params double[] strains)
    {
        // Asking for every RosetteMeasurement value makes the result hold all of them, and the
        // index checks below rely on that order. Calculate fills the array passed by ref, which
        // starts as null.
        var measurements = Enum.GetValues(typeof(RosetteMeasurement)).Cast<RosetteMeasurement>().ToList();
        double[] result = null;
        new StrainRosetteCalculator(measurements, type).Calculate(strains, ref result);
        return result;
    }

    [Fact]
    public void StrainRosette_CalculatesEveryMeasurement()
    {
        // Order: e1, e2, angle, exx, eyy, gxy, max shear, max shear angle.
        double[] r = Rosette(RosetteType.Rectangular, 200, 100, -100);
        // The gauges give exx = 200, eyy = -100 and gxy = 2·100 - 200 + 100 = 100. The circle
        // centre is 50 and its radius is √(150² + 50²) = 158.114, so e1 = 208.114, e2 = -108.114
        // and max shear = 316.228. The angle is ½·atan(100/300) = 9.217 degrees, and the max shear
        // angle is 45 degrees further on.
        var expected = new[] { 208.114, -108.114, 9.217, 200, -100, 100, 316.228, 54.217 };
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.Equal(expected[i], r[i], 3);
        }
        // Delta gauges at 0/60/120 degrees on exx 100, eyy 20, gxy 60.
        r = Rosette(RosetteType.Delta, 100, 60 - 20 + 30 * Math.Sqrt(3) / 2, 60 - 20 - 30 * Math.Sqrt(3) / 2);
        // The centre is 60 and the radius is √(40² + 30²) = 50, so e1 = 110, e2 = 10 and max shear
        // = 100. The angle is ½·atan(60/80) = 18.435 degrees. Take(7) leaves out the max shear
        // angle.
        Assert.Equal(new[] { 110, 10, 18.435, 100, 20, 60, 100 }, r.Take(7).Select(v => Math.Round(v, 3)));
        r = Rosette(RosetteType.Tee, 300, -100);
        // A tee takes exx and eyy straight from its two gauges with no shear, so max shear is 300
        // + 100 = 400 at 45 degrees.
        Assert.Equal(new double[] { 300, -100, 0, 300, -100, 0, 400, 45 }, r);
        // The larger strain on the 90 degree gauge puts the first principal axis there.
        Assert.Equal(90, Rosette(RosetteType.Tee, -100, 300)[2]);
        // A tee takes two readings, so three make Calculate throw. Assert.Throws demands exactly
        // the Exception type.
        Assert.Throws<Exception>(() => Rosette(RosetteType.Tee, 1, 2, 3));
    }

    [Fact]
    public void StrainRosette_EqualNormalStrainsTakeAngleFromShearSign()
    {
        // exx = eyy: the first principal axis is at +45 degrees for positive shear, -45 for negative.
        Assert.Equal(-45, Rosette(RosetteType.Rectangular, 100, 0, 100)[2], 6);
        // With exx = eyy = 50, a 60 degree reading of 50 + 30·√3/2 means gxy = 60, so the angle is
        // +45.
        Assert.Equal(45, Rosette(RosetteType.Delta, 50, 50 + 30 * Math.Sqrt(3) / 2, 50 - 30 * Math.Sqrt(3) / 2)[2], 6);
    }

    /// <summary>Writes TEDS fields low bit first and lays them out in checksummed 32-byte pages.</summary>
    sealed class TedsWriter
    {
        /// <summary>
        /// Bits are kept in write order. Pages packs bit i into byte i / 8 at position i % 8.
        /// </summary>
        readonly List<bool> _bits = new List<bool>();

        /// <summary>
        /// Appends the low count bits of value, least significant first. For example, Put(5, 3)
        /// adds true, false, true.
        /// </summary>
        public TedsWriter Put(long value, int count)
        {
            for (int i = 0; i < count; i++) _bits.Add((value >> i & 1) != 0);
            return this;
        }

        /// <summary>
        /// The field widths are 14, 15, 5, 6 and 24 bits. The letter is stored as its offset from
        /// '@', so 'A' is 1 and 'B' is 2.
        /// </summary>
        public TedsWriter Basic(int mid, int model, char letter, int version, int serial)
        {
            return Put(mid, 14).Put(model, 15).Put(letter - 0x40, 5).Put(version, 6).Put(serial, 24);
        }

        /// <summary>
        /// Writes two zero bits, then the 8-bit template ID, ahead of the template's own fields.
        /// </summary>
        public TedsWriter Template(int id) { return Put(0, 2).Put(id, 8); }

        /// <summary>
        /// Writes the two-bit value 3 and then a 0 bit. In the first fact, 3 followed by a 1 bit is
        /// instead followed by 7-bit user-data characters.
        /// </summary>
        public TedsWriter End() { return Put(3, 2).Put(0, 1); }

        public byte[] Pages()
        {
            // Rounds up to whole bytes, so 9 bits take 2 bytes and the unused high bits stay zero.
            var data = new byte[(_bits.Count + 7) / 8];
            for (int i = 0; i < _bits.Count; i++) if (_bits[i]) data[i / 8] |= (byte)(1 << (i % 8));
            var pages = new List<byte>();
            // Each page holds one checksum byte and then up to 31 data bytes, so 32 bytes at most;
            // the last page may be shorter.
            for (int p = 0; p < data.Length; p += 31)
            {
                var page = data.Skip(p).Take(31).ToArray();
                // The checksum is the negated byte sum cut to 8 bits, so a page sums to 0 mod 256.
                // For example, a data sum of 0x1F3 gives 0x0D, and 0xF3 + 0x0D wraps to 0.
                pages.Add((byte)-page.Sum(b => b));
                pages.AddRange(page);
            }
            return pages.ToArray();
        }
    }

    [Fact]
    public void Teds_ReadsBasicTedsAndUserData()
    {
        // The bits 3 then 1 after the basic fields lead into user data, written as 7-bit
        // characters.
        var w = new TedsWriter().Basic(20, 1234, 'B', 3, 567890).Put(3, 2).Put(1, 1);
        foreach (char c in "Hi") w.Put(c, 7);
        var teds = new TEDS(w.Pages());
        // No name is written to the stream, so ManufactureName comes from the reader's own lookup
        // of ID 20.
        Assert.Equal(new object[] { (ushort)20, (ushort)1234, 'B', (ushort)3, 567890u, "MacroSensors" },
            new object[] { teds.BasicTEDS.ManufactureID, teds.BasicTEDS.ModelNumber, teds.BasicTEDS.VersionLetter,
                           teds.BasicTEDS.VersionNumber, teds.BasicTEDS.SerialNumber, teds.BasicTEDS.ManufactureName });
        Assert.Equal("Hi", teds.UserData);
        Assert.Empty(teds.TemplateTEDSs);
    }

    [Fact]
    public void Teds_BadChecksumAndUnknownTemplateThrowCoreMessage()
    {
        byte[] raw = new TedsWriter().Basic(20, 1, 'A', 1, 1).End().Pages();
        // Byte 3 is the third data byte of page 0, since byte 0 is its checksum. Flipping one bit
        // therefore breaks page 0's sum.
        raw[3] ^= 0x10;
        var e = Assert.Throws<Exception>(() => new TEDS(raw));
        Assert.Contains("Checksum error in page 0", e.Message);
        // The reader does not know template 36. Its message reports manufacturer ID 0 for a
        // template chosen with the two zero bits.
        e = Assert.Throws<Exception>(() => new TEDS(new TedsWriter().Basic(20, 1, 'A', 1, 1).Template(36).End().Pages()));
        Assert.Contains("Unknown template: manufacturer ID 0, template ID 36", e.Message);
    }

    [Fact]
    public void Teds_CalTableTemplate40()
    {
        // Physical set, points (10 %, 12 %) and (50 %, 49.5 %); domain steps 0.002 %, range -100 % + k * 0.0001 %.
        var w = new TedsWriter().Basic(20, 1, 'A', 1, 1).Template(40).Put(1, 1).Put(2, 7)
            .Put(5000, 16).Put(1120000, 21).Put(25000, 16).Put(1495000, 21).End();
        // After the 1-bit domain flag and the 7-bit count of 2, the points decode as 5000 × 0.002
        // = 10 % and 1120000 × 0.0001 - 100 = 12 %. Likewise 25000 gives 50 % and 1495000 gives
        // 49.5 %.
        var teds = new TEDS(w.Pages());
        var table = new IEEECalTableTEDS(teds.TemplateTEDSs.Get(0, 40));
        Assert.Equal(TEDSCalSet.Pysical, table.Domain);
        Assert.Equal(new[] { 10, 12, 50, 49.5 }, table.TablePoints.SelectMany(p => new[] { p.DomainValue, p.RangeValue }).Select(v => Math.Round(v, 6)));
        // The lookup with arguments 0 and 3 returns the last range value, 49.5.
        Assert.Equal(49.5, teds.GetProperty("CalTable_RangeValue", 0, 3).Value.ToDouble(), 6);
        var rows = teds.TemplateTEDSs[0].ToDataTable().Rows;
        // The first row gives the domain by field name and as text, and the table has five rows in
        // all.
        Assert.Equal(new object[] { "CalTable_Domain", "Physical", 5 }, new object[] { rows[0]["Name"], rows[0]["Value"], rows.Count });
    }

    [Fact]
    public void Teds_CalCurveTemplate41()
    {
        // Segments from 0 % (0.5 + 1.25 x) and from 40 % (-2 x^3).
        var w = new TedsWriter().Basic(20, 1, 'A', 1, 1).Template(41).Put(0, 1).Put(2, 5)
            .Put(0, 16).Put(2, 5).Put(0, 5).Put(Bits(0.5f), 32).Put(1, 5).Put(Bits(1.25f), 32)
            .Put(20000, 16).Put(1, 5).Put(3, 5).Put(Bits(-2f), 32).End();
        // After the 0 domain bit comes a 5-bit segment count. Each segment has a 16-bit start and
        // a 5-bit term count, and each term has a 5-bit power and a 32-bit float coefficient. A
        // start of 20000 × 0.002 gives 40 %.
        var curve = IEEECalCurveTEDS.CreateFromTemplateTEDS(new TEDS(w.Pages()).TemplateTEDSs[0]);
        Assert.Equal(TEDSCalSet.Electrical, curve.Domain);
        Assert.Equal(new[] { 0, 40.0 }, curve.CurveSegments.Select(s => Math.Round(s.PieceStart, 6)));
        Assert.Equal(new[] { 0, 0.5, 1, 1.25, 3, -2 }, curve.CurveSegments.SelectMany(s => s.PolyTerms).SelectMany(t => new[] { t.Power, t.Coef }));
    }

    /// <summary>
    /// Returns the float's 32 IEEE 754 bits as an unsigned value, widened so that Put writes them
    /// unchanged.
    /// </summary>
    static long Bits(float f) { return BitConverter.ToUInt32(BitConverter.GetBytes(f), 0); }

    [Fact]
    public void Teds_FreqRespTemplate42()
    {
        // Frequency k gives 0.01 Hz * 1.0003^k; amplitude -50 % + k * 0.002 %.
        int k1000Hz = (int)Math.Round(Math.Log(1000 / 0.01) / Math.Log(1.0003));
        // A 7-bit point count of 2 is followed by a 16-bit frequency code and a 16-bit amplitude
        // code per point. Amplitude 25000 gives 25000 × 0.002 - 50 = 0 %, and 24000 gives -2 %.
        var w = new TedsWriter().Basic(20, 1, 'A', 1, 1).Template(42).Put(2, 7)
            .Put(0, 16).Put(25000, 16).Put(k1000Hz, 16).Put(24000, 16).End();
        var table = new IEEEFreqRespTableTEDS(new TEDS(w.Pages()).TemplateTEDSs[0]);
        Assert.Equal(2, table.TablePoints.Length);
        Assert.Equal(0.01, table.TablePoints[0].Frequency, 9);
        // Rounding k shifts the frequency by at most half of one 0.03 % step, so the tolerance is
        // a full step, 0.3 Hz.
        Assert.Equal(1000, table.TablePoints[1].Frequency, 1000 * 0.0003);
        Assert.Equal(new[] { 0, -2.0 }, table.TablePoints.Select(p => Math.Round(p.Amplitude, 6)));
    }
}
