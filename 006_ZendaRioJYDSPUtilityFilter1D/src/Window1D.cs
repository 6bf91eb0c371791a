namespace ZendaRio.JY.DSP.Utility.Window1D
{
    // Imported by FilterHelper.cs. The windows (Windows.GetWindow, Windows.Kaiser_beta) and
    // WindowType come from part 002, in the parent namespaces of ...Filter1D.
}
