namespace ZendaRio.JY.DSP.Utility.Filter1D.Properties
{
    // Imported by ExpressFilter.cs; the part keeps no resources or settings here.
}
