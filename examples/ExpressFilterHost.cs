using System.ComponentModel;
using System.Windows.Forms;
using ZendaRio.JY.DSP.Utility.Filter1D;

namespace Examples
{
    /// <summary>
    /// Does the form designer's part for ExpressFilter, since no designer runs here: a property grid on the
    /// component, whose Configuration "..." button opens the design dialog through FilterConfigEditor, and a
    /// button doing what a double-click in the designer does. Started with <c>--express-filter</c>.
    /// </summary>
    internal static class ExpressFilterHost
    {
        public static void Run()
        {
            var filter = new ExpressFilter(new Container());
            var designer = new ExpressFilterDesigner();
            designer.Initialize(filter);

            // Mono's grid drops a property whose name is also its category (Configuration), so the
            // properties are listed alphabetically, without categories.
            var grid = new PropertyGrid { Dock = DockStyle.Fill, PropertySort = PropertySort.Alphabetical };
            grid.SelectedObject = filter;
            var designButton = new Button { Text = "Design filter (designer double-click)", Dock = DockStyle.Bottom, Height = 30 };
            designButton.Click += (sender, e) =>
            {
                designer.DoDefaultAction();
                grid.Refresh();
            };
            var form = new Form { Text = "ExpressFilter", Width = 480, Height = 560 };
            form.Controls.Add(grid);
            form.Controls.Add(designButton);
            Application.Run(form);
        }
    }
}
