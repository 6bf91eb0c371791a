/*
 * Declares the option enums used by the DSP utilities: window shape, row or column processing,
 * sort and search behaviour, and the range, output mode, multi-segment combining and power units
 * of spectral estimates. Only WindowType has aliases that share values, and only SetOrder spells
 * out its numbers, which match the positions the others get implicitly.
 */
namespace ZendaRio.JY.DSP
{
    /// <summary>
    /// 窗函数类型（Hann 与 Hanning、FlatTopWindow 与 FlatTop 为同一窗）
    /// </summary>
    public enum WindowType
    {
        /// <summary>
        /// Rectangle has value 0, so a default WindowType selects the rectangular window.
        /// </summary>
        Rectangle,
        Hanning,
        Hamming,
        BlackmanHarris,
        ExactBlackman,
        Blackman,
        FlatTop,
        FourTermB_Harris,
        SevenTerm_BHarris,
        Lanczos,
        LowSideLobe,
        BlackmanNuttall,
        Triangle,
        Bartlett,
        BartlettHann,
        Bohman,
        Cosine,
        Parzen,
        Welch,
        Kaiser,
        Chebyshev,
        Gaussian,
        Taylor,
        Tukey,
        /// <summary>
        /// Hann and FlatTopWindow carry the same values as Hanning and FlatTop, so a switch cannot
        /// list both names as cases, and turning such a value into text may give either name.
        /// </summary>
        Hann = Hanning,
        FlatTopWindow = FlatTop,
    }
}

namespace ZendaRio.JY.DSP.Utility
{
    /// <summary>
    /// 按行或按列
    /// </summary>
    public enum Direction
    {
        Row,
        Column,
    }

    /// <summary>
    /// 排序方向
    /// </summary>
    public enum SortDirection
    {
        Ascend,
        Descend,
    }

    /// <summary>
    /// 唯一元素的顺序：0，升序，1，降序，2，保持出现顺序
    /// </summary>
    public enum SetOrder
    {
        Ascend = 0,
        Descend = 1,
        Stable = 2,
    }

    /// <summary>
    /// 复数排序依据
    /// </summary>
    public enum ComparisonMethod
    {
        Abs,
        Real,
        Imaginary,
    }

    /// <summary>
    /// 查找插入位置时取左侧还是右侧
    /// </summary>
    public enum SearchSide
    {
        Left,
        Right,
    }
}

namespace ZendaRio.JY.DSP.Utility.Spectrum
{
    /// <summary>
    /// 单边或双边频谱
    /// </summary>
    public enum FrequencyRange
    {
        OneSided,
        TwoSided,
    }

    /// <summary>
    /// 频率向量范围：整个周期或单边
    /// </summary>
    public enum FreqVecRange
    {
        Whole,
        Half,
    }

    /// <summary>
    /// 输出功率谱或功率谱密度
    /// </summary>
    public enum ExportMode
    {
        PowerSpectrum,
        PowerSpectrumDensity,
    }

    /// <summary>
    /// 多段平均方式
    /// </summary>
    public enum TraceMode
    {
        Average,
        MaxHold,
        MinHold,
    }

    /// <summary>
    /// 功率单位
    /// </summary>
    public enum PowerUnits
    {
        V2,
        V,
        W,
        dbm,
        dbW,
        dbV,
        dbmV,
        dBuV,
    }
}
