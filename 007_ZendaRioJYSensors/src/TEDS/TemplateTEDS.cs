/*
 * Builds a managed template from the native template info and its property records, keeping both
 * import records for internal use. Each property record is converted into a TEDSProperty in the
 * same order and wrapped in a TEDSPropertyColltection. ToDataTable flattens those properties into
 * a string table of name, description, value and unit.
 */
using System;
using System.Data;

namespace ZendaRio.JY.Sensors.TEDS
{
    public class TemplateTEDS : ITEDSTemplateMetadata
    {
        internal TemplateTEDSInfoImport _templateTEDSInfoImport;

        internal TEDSPropertyImport[] _propertiesImport = null;

        internal TemplateTEDS(TemplateTEDSInfoImport templateTEDSInfoImport, TEDSPropertyImport[] propertiesImport)
        {
            this._templateTEDSInfoImport = templateTEDSInfoImport;
            this._propertiesImport = propertiesImport;

            this.Index = templateTEDSInfoImport.index;
            this.ManufactureID = templateTEDSInfoImport.manufactureID;
            this.TemplateID = templateTEDSInfoImport.templateID;
            this.TemplateName = templateTEDSInfoImport.Name;

            // The array index matches the position in propertiesImport, so collection lookups by
            // index follow the native order.
            TEDSProperty[] tedsProperties = new TEDSProperty[propertiesImport.Length];
            for (int i = 0; i < propertiesImport.Length; i++)
            {
                tedsProperties[i] = new TEDSProperty(propertiesImport[i]);
            }
            this.Properties = new TEDSPropertyColltection(tedsProperties);
        }

        public int Index { get; private set; }
        public int ManufactureID { get; private set; }
        public int TemplateID { get; private set; }
        public string TemplateName { get; private set; }

        /// <summary>
        /// The setter is internal so code in this assembly can replace the collection after
        /// construction.
        /// </summary>
        public TEDSPropertyColltection Properties { get; internal set; }

        public DataTable ToDataTable()
        {
            DataTable dataTable = new DataTable();
            // For example, manufacturer 43, template 30 and name "Bridge" give "MID[#43] TID[#30]
            // Bridge".
            dataTable.TableName = string.Format("MID[#{0}] TID[#{1}] {2}", this.ManufactureID, this.TemplateID, this.TemplateName);
            DataColumn nameColumn = new DataColumn("Name", typeof(string));
            dataTable.Columns.Add(nameColumn);

            DataColumn descriptionColumn = new DataColumn("Description", typeof(string));
            dataTable.Columns.Add(descriptionColumn);

            DataColumn valueColumn = new DataColumn("Value", typeof(string));
            dataTable.Columns.Add(valueColumn);

            DataColumn unitColumn = new DataColumn("Unit", typeof(string));
            dataTable.Columns.Add(unitColumn);

            foreach (var property in this.Properties)
            {
                DataRow newRow = dataTable.NewRow();
                newRow[0] = property.Name;
                newRow[1] = property.Description;
                // ToString works for every data type, so building the table never hits the
                // InvalidCastException of the numeric accessors.
                newRow[2] = property.Value.ToString();
                newRow[3] = property.PysicalUnit;
                dataTable.Rows.Add(newRow);
            }

            return dataTable;
        }
    }
}
