using System;
using System.Data;
using System.Linq;

namespace ZendaRio.JY.Sensors.TEDS.CalibrationTEDS
{
    /// <summary>
    /// IEEE 1451.4 frequency response table, manufacturer 0 and template 42. Unlike the calibration
    /// tables, it has no leading calibration-set property.
    /// </summary>
    public class IEEEFreqRespTableTEDS : ITEDSTemplateMetadata
    {
        internal TemplateTEDSInfoImport _templateTEDSInfoImport;
        internal TEDSPropertyImport[] _propertiesImport;

        IEEEFreqRespTableTEDS(TemplateTEDSInfoImport templateTEDSInfoImport, TEDSPropertyImport[] propertiesImport)
        {
            if (templateTEDSInfoImport.manufactureID != 0 || templateTEDSInfoImport.templateID != (int)IEEETemplate.FrequencyResponseTable)
            {
                throw new ArgumentException("The original Template TEDS used to create the FreqRespTable TEDS must have an Manufacture ID of 0 and a Template ID of 42.");
            }

            _templateTEDSInfoImport = templateTEDSInfoImport;
            _propertiesImport = propertiesImport;

            Index = templateTEDSInfoImport.index;
            ManufactureID = templateTEDSInfoImport.manufactureID;
            TemplateID = templateTEDSInfoImport.templateID;
            TemplateName = templateTEDSInfoImport.Name;

            // Every property belongs to a (frequency, amplitude) pair starting at index 0. Seven
            // properties give 7 / 2 = 3 points; the last one is dropped.
            TablePoints = new IEEEFreqRespTablePoint[propertiesImport.Length / 2];

            for (int i = 0; i < TablePoints.Length; i++)
            {
                // Point i reads properties 2i and 2i+1.
                TablePoints[i] = new IEEEFreqRespTablePoint(propertiesImport[2 * i].DoubleValue,
                                                            propertiesImport[2 * i + 1].DoubleValue);
            }
        }

        /// <summary>
        /// Initializes a new instance of the IEEEFreqRespTableTEDS class from an existing Template TEDS.
        /// </summary>
        /// <param name="templateTEDS">The existing Template TEDS.</param>
        public IEEEFreqRespTableTEDS(TemplateTEDS templateTEDS)
            : this(templateTEDS._templateTEDSInfoImport, templateTEDS._propertiesImport)
        {
        }

        /// <summary>
        /// Create a IEEEFreqRespTableTEDS instance from existing Template TEDS.
        /// </summary>
        /// <param name="templateTEDS">The existing Template TEDS.</param>
        public static IEEEFreqRespTableTEDS CreateFromTemplateTEDS(TemplateTEDS templateTEDS)
        {
            return new IEEEFreqRespTableTEDS(templateTEDS._templateTEDSInfoImport, templateTEDS._propertiesImport);
        }

        #region Public properties

        public int Index { get; private set; }

        /// <summary>
        /// Gets the manufacturer ID.
        /// </summary>        
        /// <remarks>
        /// The manufacturer ID is always '0' for IEEE 1451.4 Standard Templates.
        /// </remarks>
        public int ManufactureID { get; private set; }

        /// <summary>
        /// Gets the template ID.
        /// </summary>
        /// <remarks>
        /// The template ID is always '42' for IEEE 1451.4 Frequency Response Templates.
        /// </remarks>
        public int TemplateID { get; private set; }

        /// <summary>
        /// Gets the template name.
        /// </summary>
        /// <remarks>
        /// For Standard Templates, the template name is defined by the standard and cannot be changed.
        /// </remarks>
        public string TemplateName { get; private set; }

        /// <summary>
        /// Gets array of the frequency-response table data points.
        /// </summary>
        /// <remarks>
        /// The x-coordinate values of the table data points (Domain Values) shall be in strictly increasing order.
        /// </remarks>
        public IEEEFreqRespTablePoint[] TablePoints { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a DataTable of frequency points.
        /// </summary>
        /// <returns>DataTable of frequency points.</returns>
        public DataTable ToDataTable()
        {
            DataTable tb = new DataTable();
            tb.TableName = string.Format("MID[#{0}] TID[#{1}] {2}",
                ManufactureID, TemplateID, TemplateName);

            DataColumn clm_1 = new DataColumn("Frequency (Hz)", typeof(double));
            tb.Columns.Add(clm_1);

            DataColumn clm_2 = new DataColumn("Amplitude (%)", typeof(double));
            tb.Columns.Add(clm_2);

            foreach (var item in TablePoints)
            {
                DataRow dr = tb.NewRow();
                dr[0] = item.Frequency;
                dr[1] = item.Amplitude;

                tb.Rows.Add(dr);
            }

            return tb;
        }

        /// <summary>
        /// Determine whether a Template TEDS is IEEE 1451.4 Frequency Response Table TEDS.
        /// </summary>
        /// <returns>If the specified Template TEDS is an instance of IEEE 1451.4 Frequency Response Table TEDS, return true; otherwise false.</returns>
        public static bool Matches(TemplateTEDS templateTEDS)
        {
            // The IDs are checked the same way as in the constructor.
            return templateTEDS.ManufactureID == 0 && templateTEDS.TemplateID == (int)IEEETemplate.FrequencyResponseTable;
        }

        #endregion
    }
}
