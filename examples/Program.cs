using System;

namespace Examples
{
    /// <summary>
    /// Runs a short use of each part in the build: <c>mono examples/bin/Debug/net48/Example.exe</c>;
    /// with <c>--express-filter</c> it opens the ExpressFilter design host instead.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "--express-filter")
            {
                ExpressFilterHost.Run();
                return;
            }
            AudioExample.Run();
            SpectrumExample.Run();
            PidExample.Run();
            DspExample.Run();
            FilterExample.Run();
            SensorsExample.Run();
        }
    }
}
