namespace ZendaRio.JY.DSP.Utility.Filter1D.Properties
{
}
