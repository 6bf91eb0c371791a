/*
 * These tests drive the filter design dialog from a WinForms timer while the test thread is
 * blocked inside the designer's default action or the editor's EditValue. The timer polls for the
 * open FilterDesignForm, fills named controls, clicks a button and records any exception or
 * message text. DriveDialogWhenOpen must be called before the blocking call, because its ticks run
 * on the message loop the modal dialog pumps. The delegate it returns is read only after that call
 * has returned. Designed filters are checked by measuring the gain of single tones through
 * ExpressFilter.DoFilter.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ZendaRio.JY.DSP.Utility.Filter1D;
using Xunit;

/// <summary>
/// Drives the filter design dialog as a user does (under Xvfb): through the designer's double-click
/// action and through the property grid's editor.
/// </summary>
public class ExpressFilterDialogTests
{
    /// <summary>Sets the dialog's fields (name = value; "Type" and enum fields are combo boxes, "Tab" picks a tab) once it opens, then clicks the button.</summary>
    private static Func<Exception> DriveDialogWhenOpen(string button, params string[] fields)
    {
        // Captured by the tick handler and exposed through the returned delegate; it stays null
        // when the dialog was driven and closed without error.
        Exception failure = null;
        // With System.Windows.Forms imported, this is the WinForms timer, so Tick runs on the UI
        // thread inside the modal dialog's message loop.
        var timer = new Timer { Interval = 20 };
        timer.Tick += (sender, e) =>
        {
            var form = Application.OpenForms.OfType<FilterDesignForm>().FirstOrDefault();
            if (form == null || !form.Visible) return;
            // The timer is stopped before the form is touched, so the form is driven once and
            // later ticks cannot fill it again.
            timer.Stop();
            try
            {
                foreach (string field in fields)
                {
                    // "IIR.Order=4" splits into "IIR.Order" and "4"; only the first two parts are
                    // used.
                    string[] pair = field.Split('=');
                    if (pair[0] == "Tab")
                    {
                        var tabs = form.Controls.OfType<TabControl>().Single();
                        tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == pair[1]);
                        continue;
                    }
                    // The search includes nested controls, and Single fails unless exactly one
                    // control has that name; such a failure ends up in failure.
                    Control control = form.Controls.Find(pair[0], true).Single();
                    // Combo items are matched by their ToString text, so "Type=IIR" selects the
                    // item shown as IIR.
                    if (control is ComboBox combo) combo.SelectedItem = combo.Items.Cast<object>().Single(item => item.ToString() == pair[1]);
                    else if (control is CheckBox check) check.Checked = bool.Parse(pair[1]);
                    else control.Text = pair[1];
                }
                ((Button)form.Controls.Find(button, true).Single()).PerformClick();
                // After OK, non-empty Message text means the dialog rejected the entries, and it
                // is reported as a failure.
                string message = form.Controls.Find("Message", true).Single().Text;
                if (button == "OK" && message != "") failure = new Exception(message);
            }
            catch (Exception ex) { failure = ex; }
            // If the click left the dialog open, setting Abort closes it, so the blocked call
            // returns instead of hanging the test.
            if (form.Visible && form.DialogResult == DialogResult.None) form.DialogResult = DialogResult.Abort;
        };
        timer.Start();
        return () => failure;
    }

    /// <summary>
    /// The frequency is in cycles per sample. Only the last 1000 of 2000 samples are compared as
    /// RMS so that start-up transients are ignored; at 0.05 that is 50 full periods.
    /// </summary>
    private static double ToneGain(ExpressFilter filter, double frequency)
    {
        double[] x = Enumerable.Range(0, 2000).Select(i => Math.Sin(2 * Math.PI * frequency * i)).ToArray();
        double[] y = filter.DoFilter(x);
        return Math.Sqrt(y.Skip(1000).Average(v => v * v) / x.Skip(1000).Average(v => v * v));
    }

    /// <summary>
    /// Each row gives the section type, a tone that must pass with gain 0.9 to 1.1, a tone that
    /// must be cut below 0.05, and the field settings. In the notch row the 0.25 tone sits between
    /// stop edges 0.24 and 0.26.
    /// </summary>
    [Theory]
    [InlineData("IIR", 0.05, 0.4, "IIR.Order=4", "IIR.LowCutoffFrequency=0.1")]
    [InlineData("FIRWindow", 0.02, 0.4, "FIRWindow.Order=40", "FIRWindow.LowCutoffFrequency=0.1", "FIRWindow.WindowType=Hamming")]
    [InlineData("Classic", 0.05, 0.4, "Classic.DesignModel=Elliptic", "Classic.LowerPassFrequency=0.1", "Classic.LowerStopFrequency=0.2")]
    [InlineData("Classic", 0.05, 0.4, "Classic.Type=FIR", "Classic.PassbandRipple=0.01", "Classic.LowerPassFrequency=0.1", "Classic.LowerStopFrequency=0.2")]
    [InlineData("Classic", 0.05, 0.25, "Classic.IsNotchFilter=true", "Classic.LowerStopFrequency=0.24", "Classic.HigherStopFrequency=0.26")]
    public void DesignerDialogDesignsTheChosenSectionAndExpressFilterUsesIt(string type, double passFrequency, double stopFrequency, params string[] fields)
    {
        var filter = new ExpressFilter(new Container());
        var designer = new ExpressFilterDesigner();
        designer.Initialize(filter);
        Func<Exception> failure = DriveDialogWhenOpen("OK", new[] { "Type=" + type }.Concat(fields).ToArray());
        // This opens the modal dialog and returns only after the timer has clicked OK or aborted.
        designer.DoDefaultAction();
        Assert.Null(failure());

        Assert.Equal(type, filter.Configuration.Type.ToString());
        Assert.NotNull(filter.Coeff_b);
        Assert.InRange(ToneGain(filter, passFrequency), 0.9, 1.1);
        Assert.InRange(ToneGain(filter, stopFrequency), 0, 0.05);
    }

    [Fact]
    public void ChoosingATabChoosesTheSectionThatIsDesigned()
    {
        var filter = new ExpressFilter(new Container());
        var designer = new ExpressFilterDesigner();
        designer.Initialize(filter);
        // No "Type=" field is set, so only the tab selection can turn the section type into IIR.
        Func<Exception> failure = DriveDialogWhenOpen("OK", "Tab=IIR", "IIR.Order=4", "IIR.LowCutoffFrequency=0.1");
        designer.DoDefaultAction();
        Assert.Null(failure());
        Assert.Equal(FilterType.IIR, filter.Configuration.Type);
    }

    /// <summary>
    /// Supplies the editor service, which FilterConfigEditor needs to show its dialog modally; any
    /// other service request gets null.
    /// </summary>
    private class EditorHost : IServiceProvider, IWindowsFormsEditorService
    {
        public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
        public DialogResult ShowDialog(Form dialog) => dialog.ShowDialog();
        public void DropDownControl(Control control) { }
        public void CloseDropDown() { }
    }

    [Fact]
    public void EditorReturnsTheDesignOnOkAndLeavesTheConfigurationOnCancelOrBadEntry()
    {
        var editor = new FilterConfigEditor();
        var original = new FilterConfig();
        Assert.Equal(System.Drawing.Design.UITypeEditorEditStyle.Modal, editor.GetEditStyle(null));

        // Cancel must return the same instance, still of type Classic and with no designed
        // coefficients.
        DriveDialogWhenOpen("Cancel", "Type=IIR", "IIR.Order=3");
        Assert.Same(original, editor.EditValue(null, new EditorHost(), original));
        Assert.Equal(FilterType.Classic, original.Type);
        Assert.Null(original.Classic.b);

        // A cutoff above Nyquist is rejected by the design code: the dialog shows why and stays open.
        Func<Exception> failure = DriveDialogWhenOpen("OK", "Type=IIR", "IIR.LowCutoffFrequency=0.7");
        Assert.Same(original, editor.EditValue(null, new EditorHost(), original));
        Assert.NotNull(failure());

        // With no fields set, OK designs with the defaults. The editor returns a new configuration
        // carrying Classic coefficients and leaves the original unchanged.
        Func<Exception> accepted = DriveDialogWhenOpen("OK");
        var designed = (FilterConfig)editor.EditValue(null, new EditorHost(), original);
        Assert.Null(accepted());
        Assert.NotSame(original, designed);
        Assert.NotNull(designed.Classic.b);
        Assert.Null(original.Classic.b);
    }
}
