using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ZendaRio.JY.Sensors.TEDS.CalibrationTEDS
{
    /// <summary>
    /// The IEEE 1451.4 Cal Curve TEDS. Represents a piecewise polynomial curve that describes the correction that is to be applied to a transducer's mechanical result or electrical result.
    /// </summary>
    public class IEEECalCurveTEDS : ITEDSTemplateMetadata
    {
        internal TemplateTEDSInfoImport _templateTEDSInfoImport;
        internal TEDSPropertyImport[] _propertiesImport;

        /// <summary>
        /// Only manufacturer 0, template 41 passes; public callers reach this through the
        /// constructor or factory below.
        /// </summary>
        IEEECalCurveTEDS(TemplateTEDSInfoImport templateTEDSInfoImport, TEDSPropertyImport[] propertiesImport)
        {
            if (templateTEDSInfoImport.manufactureID != 0 || templateTEDSInfoImport.templateID != (int)IEEETemplate.CalibrationCurve)
            {
                throw new ArgumentException("The original Template TEDS used to create the CalCurve TEDS must have an Manufacture ID of 0 and a Template ID of 41.");
            }

            _templateTEDSInfoImport = templateTEDSInfoImport;
            _propertiesImport = propertiesImport;

            Index = templateTEDSInfoImport.index;
            ManufactureID = templateTEDSInfoImport.manufactureID;
            TemplateID = templateTEDSInfoImport.templateID;
            TemplateName = templateTEDSInfoImport.Name;

            // The first property must be the calibration set; parsing segments begins at index 1.
            Domain = (TEDSCalSet)propertiesImport[0].IntValue;

            _curve = new List<IEEECalCurveSegment>();
            // A CalCurve_PieceStart opens a new segment; each CalCurve_Power that follows adds one
            // term to the newest segment.
            for (int i = 1; i < propertiesImport.Length; i++)
            {
                var property = propertiesImport[i];

                if (property.Name == "CalCurve_PieceStart")
                {
                    _curve.Add(new IEEECalCurveSegment(property.DoubleValue, new List<IEEECalCurvePolynomialTerm>()));
                }
                else if (property.Name == "CalCurve_Power")
                {
                    double power = property.DoubleValue;
                    // The coefficient is the property right after the power, and i++ skips it. A
                    // power as the last property throws IndexOutOfRangeException.
                    double coef = propertiesImport[i + 1].DoubleValue; i++;

                    // A power that comes before any PieceStart makes Last() throw
                    // InvalidOperationException on the empty list.
                    _curve.Last().AddTerm(new IEEECalCurvePolynomialTerm(power, coef));
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the IEEECalCurveTEDS class from an existing Template TEDS.
        /// </summary>
        /// <param name="templateTEDS">The existing Template TEDS.</param>
        public IEEECalCurveTEDS(TemplateTEDS templateTEDS)
            : this(templateTEDS._templateTEDSInfoImport, templateTEDS._propertiesImport)
        {
        }

        /// <summary>
        /// Create a IEEECalCurveTEDS instance from existing Template TEDS.
        /// </summary>
        /// <param name="templateTEDS">The existing Template TEDS.</param>
        public static IEEECalCurveTEDS CreateFromTemplateTEDS(TemplateTEDS templateTEDS)
        {
            return new IEEECalCurveTEDS(templateTEDS._templateTEDSInfoImport, templateTEDS._propertiesImport);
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
        /// The template ID is always '41' for IEEE 1451.4 Calibration Curve Templates.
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
        /// Gets the calibration set that provides the legal ranges for the x-coordinates of the two end-points of each polynomial segment.
        /// </summary>
        /// <remarks>
        /// The class attribute shall specify the legal ranges for the x-coordinates of the two end-points for each polynomial segment:
        ///   - Those calibration values that satisfy 'Calibration(n) < 90%' are considered electrical calibration points.
        ///   - All other calibration values are considered mechanical calibration points.
        /// Therefore, the class attribute shall be either 'CAL_E', in which case the end-points for all polynomial segments shall be in the 
        /// range [0 .. 90%], or 'CAL_M', 'CAL_1', or 'CAL_2,' in which case the end-points for all polynomial segments shall be in the range [0 .. 100%].
        /// </remarks>
        public TEDSCalSet Domain { get; private set; }

        /// <summary>
        /// Gets the array of the polynomial segments, it defines the piecewise correction curve.
        /// </summary>
        public IEEECalCurveSegment[] CurveSegments
        {
            get
            {
                // Returns a new array on each call, so changes to it never reach the curve.
                return _curve.ToArray();
            }
        }

        List<IEEECalCurveSegment> _curve;

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a DataTable of current IEEE 1451.4 Cal Curve TEDS object.
        /// </summary>
        /// <returns>DataTable that represent the current IEEE 1451.4 Cal Curve TEDS object.</returns>
        public DataTable ToDataTable()
        {
            DataTable tb = new DataTable();
            tb.TableName = string.Format("MID[#{0}] TID[#{1}] {2}",
                ManufactureID, TemplateID, TemplateName);

            DataColumn clm_1 = new DataColumn("Piece Start", typeof(double));
            tb.Columns.Add(clm_1);

            DataColumn clm_2 = new DataColumn("Polynomial", typeof(string));
            tb.Columns.Add(clm_2);

            foreach (var item in CurveSegments)
            {
                DataRow dr = tb.NewRow();
                dr[0] = item.PieceStart;

                string strPoly = "";
                // A segment with terms (2, 0) and (0.5, 1) gives "2x^0 + 0.5x^1"; a segment with
                // no terms gives "".
                for (int i = 0; i < item.PolyTerms.Length; i++)
                {
                    strPoly += string.Format("{0}x^{1}", item.PolyTerms[i].Coef, item.PolyTerms[i].Power);

                    if (i < item.PolyTerms.Length - 1)
                    {
                        strPoly += " + ";
                    }
                }

                dr[1] = strPoly;

                tb.Rows.Add(dr);
            }

            return tb;
        }

        /// <summary>
        /// Determine whether a Template TEDS is IEEE 1451.4 Cal Curve TEDS.
        /// </summary>
        /// <returns>If the specified Template TEDS is an instance of IEEE 1451.4 Calibration Curve TEDS, return true; otherwise false.</returns>
        public static bool Matches(TemplateTEDS templateTEDS)
        {
            // Checks the IDs only, the same rule the constructor enforces, so true means
            // construction will pass the ID check.
            return templateTEDS.ManufactureID == 0 && templateTEDS.TemplateID == (int)IEEETemplate.CalibrationCurve;
        }

        #endregion
    }
}
