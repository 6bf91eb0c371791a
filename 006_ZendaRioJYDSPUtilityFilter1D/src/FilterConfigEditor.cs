using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// Property-grid editor of <see cref="ExpressFilter.Configuration"/>: the "..." button opens
    /// <see cref="FilterDesignForm"/> and OK returns the designed configuration.
    /// </summary>
    public class FilterConfigEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var editorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (editorService == null || !(value is FilterConfig config))
            {
                return value;
            }
            using (var form = new FilterDesignForm(config))
            {
                return editorService.ShowDialog(form) == DialogResult.OK ? form.GetUpdatedConfig() : value;
            }
        }
    }
}
