/*
 * Defines two transition modes: post-transition and pre-transition.
 */
namespace ZendaRio.JY.DSP.Measurements
{
    public enum TransitionMode
    {
        /// <summary>
        /// Value zero, so this is the enum's default.
        /// </summary>
        PostTransition = 0,
        PreTransition = 1,
    }
}
