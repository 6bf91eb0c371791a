/*
 * Declares an empty class with no fields or methods.
 */
namespace ManagedAudioLibrary
{
    public class DelayEstimatorUtility
    {

    }
}
