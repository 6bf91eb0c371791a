using System;
using ZendaRio.JY.ControlSystems.PID;

namespace Examples
{
    internal static class PidExample
    {
        public static void Run() { Console.WriteLine("003 PID: (pending)"); }
    }
}
