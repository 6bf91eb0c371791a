/*
 * Holds a filter configuration of one of three kinds (IIR, windowed FIR, or classic with an IIR or
 * FIR subtype) and runs its stored coefficient arrays over signals. ExpressFilter reads
 * FilterConfig.Type, and Classic.Type when needed, to choose which a/b arrays to pass to
 * IIRFiltering or FIRFiltering. Those arrays are never computed here: they stay null until the
 * design dialog or a loaded JSON file fills them, so filtering must come after that.
 * ExpressFilterDesigner opens FilterDesignForm as the default designer action and writes the
 * returned configuration back. FilterConfig can be saved to and loaded from indented JSON.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Windows.Forms;
using ZendaRio.JY.DSP.Utility.Filter1D;
using ZendaRio.JY.DSP.Utility.Filter1D.Properties;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    [Designer(typeof(ExpressFilterDesigner))]
    [DesignerCategory("Component")]
    public class ExpressFilter : Component               
    {
        /// <summary>
        /// Registers the component with the designer container; a null container throws a
        /// NullReferenceException.
        /// </summary>
        public ExpressFilter(System.ComponentModel.IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// Starts as the default FilterConfig, a classic IIR setup whose a and b arrays are still
        /// null.
        /// </summary>
        private FilterConfig _filterConfig = new FilterConfig();

        /// <summary>
        /// The Editor attribute lets the property grid open FilterConfigEditor, and Content
        /// visibility makes the designer serialize the nested properties instead of one object
        /// reference.
        /// </summary>
        [Category("Configuration")]
        [Description("Open the configuration dialog.")]
        [Editor(typeof(FilterConfigEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FilterConfig Configuration { get => _filterConfig; set => _filterConfig = value; }

        public double[] Coeff_a
        {
            get
            {
                // Passes only for Type IIR, or for Type Classic with Classic.Type IIR; FIRWindow,
                // or Classic with FIR, throws because FIR designs carry no a array.
                if (_filterConfig.Type != FilterType.IIR && (_filterConfig.Type != FilterType.Classic || _filterConfig.Classic.Type != AntialiasingFilterType.IIR))
                {
                    throw new Exception("Only IIR Filter has coeff a!");
                }
                // After the guard, any Type other than Classic must be IIR.
                if (Configuration.Type != FilterType.Classic)
                {
                    return Configuration.IIR.a;
                }
                else
                {
                    return Configuration.Classic.a;
                }
            }
        }

        public double[] Coeff_b
        {
            get
            {
                // Classic returns Classic.b for both subtypes, since IIR and FIR designs both
                // carry b; only a Type outside the three known kinds throws.
                if (_filterConfig.Type == FilterType.IIR)
                {
                    return Configuration.IIR.b;
                }
                else if (_filterConfig.Type == FilterType.FIRWindow)
                {
                    return Configuration.FIRWindow.b;
                }
                else if (_filterConfig.Type == FilterType.Classic)
                {
                    return Configuration.Classic.b;
                }
                else
                {
                    throw new Exception("Invalid Filter!");
                }
            }
        }

        /// <summary>
        /// One-shot filtering of a whole array. zeroPhase is used only on the IIR paths; the FIR
        /// paths ignore it. A Classic config whose subtype is neither IIR nor FIR falls through to
        /// the exception.
        /// </summary>
        public double[] DoFilter(double[] x, bool zeroPhase = false)
        {
            if (Configuration.Type == FilterType.IIR)
            {
                if (zeroPhase)
                    return IIRFiltering.ZeroPhaseFilter(Configuration.IIR.b, Configuration.IIR.a, x);
                return IIRFiltering.IIRFilter(Configuration.IIR.b, Configuration.IIR.a, x);
            }
            else if (Configuration.Type == FilterType.FIRWindow)
            {
                return FIRFiltering.FIRFilter(Configuration.FIRWindow.b, x);
            }
            else if (Configuration.Type == FilterType.Classic)
            {
                if (Configuration.Classic.Type == AntialiasingFilterType.IIR)
                {
                    if (zeroPhase)
                        return IIRFiltering.ZeroPhaseFilter(Configuration.Classic.b, Configuration.Classic.a, x);
                    return IIRFiltering.IIRFilter(Configuration.Classic.b, Configuration.Classic.a, x);
                }
                else if (Configuration.Classic.Type == AntialiasingFilterType.FIR)
                {
                    return FIRFiltering.FIRFilter(Configuration.Classic.b, x);
                }
            }
            throw new Exception("The filter has not been configured.");
        }

        /// <summary>
        /// Block overload with no zero-phase option: z is passed to the filtering call, and the
        /// (result, state) tuple it returns is handed back unchanged, so a caller can feed the
        /// returned z into the next call.
        /// </summary>
        public (double[] result, double[] z) DoFilter(double[] x, double[] z)
        {
            if (Configuration.Type == FilterType.IIR || (Configuration.Type == FilterType.Classic &&
                Configuration.Classic.Type == AntialiasingFilterType.IIR))
            {
                // Both arrays are picked from the same branch, so a comes from the same sub-config
                // as b.
                double[] bCoeff = Configuration.Type == FilterType.IIR
                    ? Configuration.IIR.b
                    : Configuration.Classic.b;
                double[] aCoeff = Configuration.Type == FilterType.IIR
                    ? Configuration.IIR.a
                    : Configuration.Classic.a;
                return IIRFiltering.IIRFilter(bCoeff, aCoeff, x, z);
            }
            else if (Configuration.Type == FilterType.FIRWindow || (Configuration.Type == FilterType.Classic &&
                Configuration.Classic.Type == AntialiasingFilterType.FIR))
            {
                double[] bCoeff = Configuration.Type == FilterType.FIRWindow
                    ? Configuration.FIRWindow.b
                    : Configuration.Classic.b;
                return FIRFiltering.FIRFilter(bCoeff, x, z);
            }
            throw new Exception("The filter has not been configured.");
        }

        /// <summary>
        /// Two-dimensional overload using the ref-state variants. The callee may replace the local
        /// z, and that value is returned next to y. The caller's own variable is untouched, because
        /// z arrives here by value.
        /// </summary>
        public (double[,] result, double[,] z) DoFilter(double[,] x, double[,] z)
        {
            if (Configuration.Type == FilterType.IIR || (Configuration.Type == FilterType.Classic &&
                Configuration.Classic.Type == AntialiasingFilterType.IIR))
            {
                double[] bCoeff = Configuration.Type == FilterType.IIR
                    ? Configuration.IIR.b
                    : Configuration.Classic.b;
                double[] aCoeff = Configuration.Type == FilterType.IIR
                    ? Configuration.IIR.a
                    : Configuration.Classic.a;
                double[,] y = IIRFiltering.IIRFilter(bCoeff, aCoeff, x, ref z);
                return (y, z);
            }
            else if (Configuration.Type == FilterType.FIRWindow || (Configuration.Type == FilterType.Classic &&
                Configuration.Classic.Type == AntialiasingFilterType.FIR))
            {
                double[] bCoeff = Configuration.Type == FilterType.FIRWindow
                    ? Configuration.FIRWindow.b
                    : Configuration.Classic.b;
                double[,] y = FIRFiltering.FIRFilter(bCoeff, x, ref z);
                return (y, z);
            }
            throw new Exception("The filter has not been configured.");
        }
    }

    /// <summary>
    /// Supplies the designer action that edits an ExpressFilter's configuration through a dialog.
    /// </summary>
    public class ExpressFilterDesigner : ComponentDesigner
    {
        public override void DoDefaultAction()
        {
            // The cast assumes this designer is attached only to ExpressFilter, as the Designer
            // attribute on that class sets up.
            var component = (ExpressFilter)Component;
            // The dialog starts from the current configuration and is disposed when the using
            // block ends.
            using (var form = new FilterDesignForm(component.Configuration))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The configuration is replaced only on OK; any other result leaves it
                    // unchanged.
                    component.Configuration = form.GetUpdatedConfig();
                    RaiseComponentChanged(null, null, null); // 通知设计器配置已更新
                }
            }
        }
    }

    /// <summary>
    /// System.Text.Json writes all public properties here, including all three sub-configs and any
    /// coefficient arrays, whichever Type is active.
    /// </summary>
    [Serializable]
    public class FilterConfig
    {
        /// <summary>
        /// All three sub-configs are created up front so that switching Type never reaches a null
        /// sub-config.
        /// </summary>
        public FilterConfig()
        {
            Type = FilterType.Classic;
            IIR = new IIRConfig();
            Classic = new ClassicDesignFilterConfig();
            FIRWindow = new FIRWindowConfig();
        }

        public FilterType Type { get; set; }
        public FIRWindowConfig FIRWindow { get; set; }
        public IIRConfig IIR { get; set; }
        public ClassicDesignFilterConfig Classic { get; set; }

        public void SaveToFile(string filePath)
        {
            // 序列化为 JSON 并写入文件
            var options = new JsonSerializerOptions { WriteIndented = true };
            // Without a converter in the options, enum properties such as Type are written as
            // numbers.
            string json = JsonSerializer.Serialize(this, options);
            File.WriteAllText(filePath, json);
        }

        public override string ToString()
        {
            // Display text built from the active sub-config. For example, default IIR settings
            // give "Advanced-IIR-Lowpass-7-Order" and the default classic settings give
            // "Classic-IIR-Lowpass".
            if (Type == FilterType.IIR)
                return $"Advanced-IIR-{this.IIR?.BandType}-{this.IIR?.Order}-Order";
            else if (Type == FilterType.FIRWindow)
                return $"Advanced-FIR-{this.FIRWindow?.BandType}-{this.FIRWindow?.Order}-Order";
            else if (Type == FilterType.Classic)
            {
                // Any Classic subtype other than IIR is labelled FIR.
                if (this.Classic.Type == AntialiasingFilterType.IIR)
                    return "Classic-IIR-" + this.Classic?.BandType;
                else return "Classic-FIR-" + this.Classic?.BandType;
            }

            // Reached only when Type is outside the three known kinds.
            return "None";
        }

        /// <summary>
        /// Checks the path, then checks that the file exists, then parses. Because the deserializer
        /// builds the object with the parameterless constructor, properties missing from the JSON
        /// keep their constructor defaults. A JSON literal null gives a null result.
        /// </summary>
        public static FilterConfig LoadFromFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentException("文件路径不能为空", nameof(filePath));

            if (!File.Exists(filePath))
                throw new FileNotFoundException("配置文件未找到", filePath);

            // Parse errors become InvalidOperationException, and other failures such as read
            // errors are wrapped in Exception with the path. An exception thrown inside the first
            // catch is not caught by the second.
            try
            {
                // 从 JSON 文件中加载对象
                string json = File.ReadAllText(filePath);
                return JsonSerializer.Deserialize<FilterConfig>(json);
            }
            catch (JsonException ex)
            {
                throw new InvalidOperationException("JSON 格式错误，无法解析配置文件", ex);
            }
            catch (Exception ex)
            {
                throw new Exception($"加载配置文件失败：{filePath}", ex);
            }
        }
    }

    /// <summary>
    /// Defaults to order 7, Butterworth, lowpass, with cutoffs 0.25 and 0.4 and SampleRate 1; a and
    /// b stay null until a design fills them.
    /// </summary>
    public class IIRConfig
    {
        public IIRConfig()
        {
            BandType = IIRBandType.Lowpass;
            Order = 7;
            DesignMethod = "Butterworth";
            Rp = 1;
            Rs = 80;
            SampleRate = 1;
            LowCutoffFrequency = 0.25;
            HighCutoffFrequency = 0.4;
        }

        public int Order { get; set; }
        public IIRBandType BandType { get; set; }
        public double Rp { get; set; }
        public double SampleRate { get; set; }
        public string DesignMethod { get; set; }
        public double LowCutoffFrequency { get; set; }
        public double HighCutoffFrequency { get; set; }
        public double Rs { get; set; }
        /// <summary>
        /// Used by ExpressFilter as the IIR denominator, paired with b.
        /// </summary>
        public double[] a { get; set; }
        public double[] b { get; set; }
    }

    /// <summary>
    /// Defaults to a 7th-order Hann lowpass with the same cutoffs and SampleRate as IIRConfig; only
    /// b is stored, since ExpressFilter uses FIR filtering with b alone.
    /// </summary>
    public class FIRWindowConfig
    {
        public FIRWindowConfig()
        {
            WindowType = WindowType.Hann;
            BandType = FIRBandType.Lowpass;
            Order = 7;
            SampleRate = 1;
            LowCutoffFrequency = 0.25;
            HighCutoffFrequency = 0.4;
        }

        public int Order { get; set; }
        public WindowType WindowType { get; set; }
        public double LowCutoffFrequency { get; set; }
        public double HighCutoffFrequency { get; set; }
        public FIRBandType BandType { get; set; }
        public double SampleRate { get; set; }
        public double[] b { get; set; }
    }

    /// <summary>
    /// Settings for the classic path. BandType and DesignModel are free strings that are not
    /// validated here. The defaults pair pass frequency 0.25 with stop frequency 0.3, and a and b
    /// stay null until designed.
    /// </summary>
    public class ClassicDesignFilterConfig
    {
        public ClassicDesignFilterConfig()
        {
            Type = AntialiasingFilterType.IIR;
            BandType = "Lowpass";
            DesignModel = "Butterworth";
            SampleRate = 1;
            LowerPassFrequency = 0.25;
            LowerStopFrequency = 0.3;
            HigherPassFrequency = 0.25;
            HigherStopFrequency = 0.3;
            PassbandRipple = 0.05;
            StopbandRejection = 60;
            IsNotchFilter = false;
        }

        /// <summary>
        /// Decides whether ExpressFilter runs b and a through IIRFiltering or b alone through
        /// FIRFiltering.
        /// </summary>
        public AntialiasingFilterType Type { get; set; }
        public string BandType { get; set; }
        public double[] a { get; set; }
        public double[] b { get; set; }
        public string DesignModel { get; set; }
        public double SampleRate { get; set; }
        public double LowerPassFrequency { get; set; }
        public double LowerStopFrequency { get; set; }
        public double HigherPassFrequency { get; set; }
        public double HigherStopFrequency { get; set; }
        public double PassbandRipple { get; set; }
        public double StopbandRejection { get; set; }
        public bool IsNotchFilter { get; set; }
    }
}
