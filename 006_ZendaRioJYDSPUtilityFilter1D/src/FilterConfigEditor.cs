using System.Drawing.Design;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// Property-grid editor of ExpressFilter.Configuration. Plainest form that compiles: it does
    /// not open the design dialog yet.
    /// </summary>
    public class FilterConfigEditor : UITypeEditor
    {
    }
}
