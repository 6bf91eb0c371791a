using System;
using System.Data;
using System.Linq;

namespace ZendaRio.JY.Sensors.TEDS.CalibrationTEDS
{
    /// <summary>
    /// The IEEE 1451.4 Cal Table TEDS. Represents a piecewise linear curve that describes the correction that is to be applied to a transducer's mechanical result or electrical result.
    /// </summary>
    public class IEEECalTableTEDS : ITEDSTemplateMetadata
    {
        internal TemplateTEDSInfoImport _templateTEDSInfoImport;
        internal TEDSPropertyImport[] _propertiesImport;

        IEEECalTableTEDS(TemplateTEDSInfoImport templateTEDSInfoImport, TEDSPropertyImport[] propertiesImport)
        {
            // Only manufacturer 0, template 40 passes; the check runs before any property is read.
            if (templateTEDSInfoImport.manufactureID != 0 || templateTEDSInfoImport.templateID != (int)IEEETemplate.CalibrationTable)
            {
                throw new ArgumentException("The original Template TEDS used to create the CalTable TEDS must have an Manufacture ID of 0 and a Template ID of 40.");
            }

            _templateTEDSInfoImport = templateTEDSInfoImport;
            _propertiesImport = propertiesImport;

            Index = templateTEDSInfoImport.index;
            ManufactureID = templateTEDSInfoImport.manufactureID;
            TemplateID = templateTEDSInfoImport.templateID;
            TemplateName = templateTEDSInfoImport.Name;

            // Index 0 holds the calibration set; points are read from index 1 on.
            Domain = (TEDSCalSet)propertiesImport[0].IntValue;

            // After the first property, pairs are (domain, range). Nine properties give (9 - 1) /
            // 2 = 4 points; an unpaired trailing property is dropped.
            TablePoints = new IEEECalTablePoint[(propertiesImport.Length - 1) / 2];

            for (int i = 0; i < TablePoints.Length; i++)
            {
                // Point i reads properties 2i+1 and 2i+2, so point 0 uses indices 1 and 2.
                TablePoints[i] = new IEEECalTablePoint(propertiesImport[2 * i + 1].DoubleValue,
                                                       propertiesImport[2 * i + 2].DoubleValue);
            }            
        }

        /// <summary>
        /// Initializes a new instance of the IEEECalTableTEDS class from an existing Template TEDS.
        /// </summary>
        /// <param name="templateTEDS">The existing Template TEDS.</param>
        public IEEECalTableTEDS(TemplateTEDS templateTEDS)
            : this(templateTEDS._templateTEDSInfoImport, templateTEDS._propertiesImport)
        {
        }

        /// <summary>
        /// Create a IEEECalTableTEDS instance from existing Template TEDS.
        /// </summary>
        /// <param name="templateTEDS">The existing Template TEDS.</param>
        public static IEEECalTableTEDS CreateFromTemplateTEDS(TemplateTEDS templateTEDS)
        {
            return new IEEECalTableTEDS(templateTEDS._templateTEDSInfoImport, templateTEDS._propertiesImport);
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
        /// The template ID is always '40' for IEEE 1451.4 Calibration Table Templates.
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
        /// Gets the calibration set that defines the legal ranges for the domains and the ranges.
        /// </summary>
        /// <remarks>
        /// The class attribute shall specify the legal ranges for the x-coordinates of table-data points:
        /// •Calibration values that satisfy 'Calibration(n) < 90%' are considered electrical calibration points.
        /// •All other calibration values are considered mechanical calibration points
        /// Therefore, the class attribute shall be either 'CAL_E', in which case the calibration sample (x-coordinate)
        /// values shall be in the range [0 .. 90%], or 'CAL_M', 'CAL_1', or 'CAL_2', in which case the calibration 
        /// sample (x-coordinate) values shall be in the range [0 .. 100%].
        /// </remarks>
        public TEDSCalSet Domain { get; private set; }

        /// <summary>
        /// Gets array of the calibration table data points.
        /// </summary>
        /// <remarks>
        /// The x-coordinate values of the table data points (Domain Values) shall be in strictly increasing order.
        /// </remarks>
        public IEEECalTablePoint[] TablePoints { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a DataTable of calibration points.
        /// </summary>
        /// <returns>DataTable of calibration points.</returns>
        public DataTable ToDataTable()
        {
            DataTable tb = new DataTable();
            tb.TableName = string.Format("MID[#{0}] TID[#{1}] {2}",
                ManufactureID, TemplateID, TemplateName);

            DataColumn clm_1 = new DataColumn("Domain Value (%)", typeof(double));
            tb.Columns.Add(clm_1);

            DataColumn clm_2 = new DataColumn("Range Value (%)", typeof(double));
            tb.Columns.Add(clm_2);

            foreach (var item in TablePoints)
            {
                DataRow dr = tb.NewRow();
                dr[0] = item.DomainValue;
                dr[1] = item.RangeValue;

                tb.Rows.Add(dr);
            }

            return tb;
        }

        /// <summary>
        /// Determine whether a Template TEDS is IEEE 1451.4 Cal Table TEDS.
        /// </summary>
        /// <returns>If the specified Template TEDS is an instance of IEEE 1451.4 Calibration Table TEDS, return true; otherwise false.</returns>
        public static bool Matches(TemplateTEDS templateTEDS)
        {
            // The same ID rule as the constructor, with no look at the properties.
            return templateTEDS.ManufactureID == 0 && templateTEDS.TemplateID == (int)IEEETemplate.CalibrationTable;
        }

        #endregion
    }
}
