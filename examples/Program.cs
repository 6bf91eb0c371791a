using System;

namespace Examples
{
    /// <summary>Runs a short use of each part in the build: <c>mono examples/bin/Debug/net48/Example.exe</c>.</summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            SpectrumExample.Run();
            PidExample.Run();
            DspExample.Run();
            FilterExample.Run();
        }
    }
}
