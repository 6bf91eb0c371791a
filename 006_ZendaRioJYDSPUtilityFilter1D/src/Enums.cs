namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    // Enums of part 006. FilterConfig saves them to JSON as numbers, so the numbering is part of
    // the file format. Direction, SortDirection, SetOrder, ComparisonMethod, SearchSide and
    // WindowType are shared with part 002 and come from there.

    /// <summary>IIR band type; IIRDesign.ZeroPoleGain(wp, ws, ...) casts 2*(bands-1)+(wp[0]>=ws[0]) to it.</summary>
    public enum IIRBandType { Lowpass = 0, Highpass = 1, Bandstop = 2, Bandpass = 3 }

    /// <summary>IIR prototype; the names are the strings of IIRConfig.DesignMethod.</summary>
    public enum IIRDesignMethod { Butterworth, ChebyshevI, ChebyshevII, Elliptic, Bessel }

    public enum FIRBandType { Lowpass, Highpass, Bandpass, Bandstop, DC_pass, DC_stop }

    internal enum InterpMethod { Linear, Cubic, Akima, Pchip, Spline }

    internal enum Shape { Full, Same, Valid }

    internal enum Algorithm { Direct, FrequencyDomain }

    public enum RippleScale { Linear, dB }

    public enum PadType { None, Even, Odd, Constant }

    public enum PMFilterType { Bandpass, Hilbert, Differentiator }

    public enum RCosShape { Normal, Sqrt }

    internal enum FoldDirection { Horizontal, Vertical }

    internal enum RotateDirection { Clockwise, Counterclockwise }

    internal enum DiagonalType { Primary, Secondary }

    public enum SmoothingType { MovingAverage, Exponential }

    public enum FilterShape { Rectangular, Triangular }

    public enum BandwidthOption { WideBand, NarrowBand }

    public enum AntialiasingFilterType { IIR, FIR }

    public enum FilterType { IIR, FIRWindow, Classic }
}
