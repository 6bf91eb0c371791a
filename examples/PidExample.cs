/*
 * Closes a PID loop around a simulated plant with gain, dead time and one lag, for 600 steps of
 * 0.1 s. It then drives a fresh plant with a constant input of 10 and buffers 200 input/output
 * pairs for the auto-tuner, which prints its model message and gains.
 */
using System;
using ZendaRio.JY.ControlSystems.PID;

namespace Examples
{
    internal static class PidExample
    {
        public static void Run()
        {
            var settings = new PlantSettings { Kstatic = 2, DeadZone = 0, Tdelay = 0.3, FirstOrderLagTimes = new[] { 1.0 } };
            var plant = new ProcessPlantSimulator(settings, 0.1);
            var pid = new PIDController { SampleTime = 0.1 };
            pid.SetPID(1.0, 2.0, 0.1);
            double pv = 0, mv = 0;
            for (int i = 0; i < 600; i++)
            {
                // The controller acts on the PV from the previous plant step, and the plant then
                // takes the new MV.
                pid.ComputePID(pv, 40, ref mv);
                plant.ComputePlant(mv, ref pv);
            }
            Console.WriteLine("003 PID: setpoint 40 -> PV {0:F2}, MV {1:F2} after 60 s", pv, mv);

            var tuner = new PIDAutoTuner();
            tuner.InitBuffer(0, 0, 0.1, 200);
            tuner.SetZNTuning(ControlSpeed.Normal);
            // A new plant restarts from rest, so the tuner sees a clean step response.
            plant = new ProcessPlantSimulator(settings, 0.1);
            plant.ComputePlant(0, ref pv);
            for (int i = 0; i < 200; i++)
            {
                plant.ComputePlant(10, ref pv);
                tuner.BufferWrite(10, pv);
            }
            int status = tuner.TunePID(PIDControlMode.PID, 0.4);
            Console.WriteLine("003 auto-tune (status {0}): model {1}; Kc={2:F3} Ti={3:F3} Td={4:F3}",
                status, tuner.Message, tuner.Result.Kc, tuner.Result.Ti, tuner.Result.Td);
        }
    }
}
