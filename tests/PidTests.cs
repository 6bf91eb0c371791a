/*
 * These tests run PIDController, PIDAutoTuner and ProcessPlantSimulator sample by sample, passing
 * each new value back through ref arguments. They check a closed loop settling, a fresh
 * controller's first output, integral reset, step-response identification with tuning,
 * TuningResult differences, and plant steady state. Plant builds a simulator with no dead zone at
 * a 0.1 s step.
 */
using System;
using System.Collections.Generic;
using ZendaRio.JY.ControlSystems.PID;
using Xunit;

public class PidTests
{
    /// <summary>
    /// The lags are first-order lag times. The 0.1 step matches the SampleTime of the closed-loop
    /// test.
    /// </summary>
    private static ProcessPlantSimulator Plant(double kstatic, double pv0, double tdelay, params double[] lags)
    {
        var settings = new PlantSettings { Kstatic = kstatic, InitialProcessVariable = pv0, DeadZone = 0, Tdelay = tdelay, FirstOrderLagTimes = lags };
        return new ProcessPlantSimulator(settings, 0.1);
    }

    [Fact]
    public void ClosedLoopOverPlantSettlesAtSetpoint()
    {
        var pid = new PIDController { SampleTime = 0.1 };
        pid.SetPID(1.0, 2.0, 0.1);
        pid.SetFilters(0.4);
        pid.SetLinearity(1.0, 100, 0);
        var plant = Plant(2, 0, 0.3, 1.0);
        double pv = 0, mv = 0;
        // 600 steps of 0.1 s simulate 60 s. Each step computes the controller from the last pv,
        // then the plant from the new mv.
        for (int i = 0; i < 600; i++)
        {
            pid.ComputePID(pv, 40, ref mv);
            plant.ComputePlant(mv, ref pv);
        }
        Assert.InRange(pv, 39.9, 40.1);
        // A static gain of 2 means holding pv at 40 needs an mv of 20.
        Assert.InRange(mv, 19.9, 20.1);
    }

    [Fact]
    public void FreshControllerInPidModeActsOnSetpoint()
    {
        var pid = new PIDController();
        double mv = 0;
        // With default settings, an error of 50 − 40 = 10 must give an mv of 10 on the first call.
        pid.ComputePID(40, 50, ref mv);
        Assert.Equal(10, mv, 9);
    }

    [Fact]
    public void ResetRestartsTheIntegral()
    {
        var pid = new PIDController { SampleTime = 1 };
        pid.SetPID(1, 1, 0);
        double mv = 0;
        for (int i = 0; i < 20; i++) pid.ComputePID(40, 50, ref mv);
        Assert.Equal(100, mv, 9);
        // Twenty calls at error 10 reach 100. Two calls after Reset reach only 20, which shows the
        // accumulated integral was cleared.
        pid.Reset();
        pid.ComputePID(40, 50, ref mv);
        pid.ComputePID(40, 50, ref mv);
        Assert.Equal(20, mv, 9);
    }

    [Fact]
    public void AutoTunerIdentifiesShortStepResponseAndTunes()
    {
        var plant = Plant(2, 0, 0.2, 0.5);
        var tuner = new PIDAutoTuner();
        tuner.InitBuffer(0, 0, 0.1, 50);
        tuner.SetZNTuning(ControlSpeed.Normal);
        double pv = 0;
        // One step at zero input comes before the step to 10 begins.
        plant.ComputePlant(0, ref pv);
        for (int i = 0; i < 60; i++)
        {
            plant.ComputePlant(10, ref pv);
            tuner.BufferWrite(10, pv);
        }
        Assert.True(tuner.BufferFull);
        // A return of 0 is expected for success. The identified gain must be near the plant's
        // static gain of 2.
        Assert.Equal(0, tuner.TunePID(PIDControlMode.PI, 0.4));
        Assert.InRange(tuner.Model.Gain, 1.9, 2.1);
        Assert.True(tuner.Result.Kc > 0 && tuner.Result.Ti > 0);
        Assert.StartsWith("K=", tuner.Message);
    }

    [Fact]
    public void TuningDifferenceOfEqualPiResultsIsZero()
    {
        var a = new TuningResult { Kc = 2, Ti = 1, Td = 0 };
        var b = new TuningResult { Kc = 3, Ti = 1, Td = 0 };
        Assert.Equal(0, a.GetDifference(a));
        // Kc of 3 against 2 with equal Ti and Td gives a difference of (3 − 2)/2 = 0.5.
        Assert.Equal(0.5, b.GetDifference(a), 9);
    }

    /// <summary>
    /// An input of pv0/kstatic (50/2 = 25) or zero into an integrator must hold pv0 through the 0.3
    /// s delay, 3 steps, and on to step 6.
    /// </summary>
    [Theory]
    [InlineData(false, 2, 50, 25)]
    [InlineData(true, 0.5, 10, 0)]  // an integrator holds its PV at zero input
    public void PlantAtSteadyInputHoldsInitialValueThroughDelay(bool integrate, double kstatic, double pv0, double input)
    {
        var settings = new PlantSettings { Kstatic = kstatic, InitialProcessVariable = pv0, DeadZone = 0, Tdelay = 0.3, Integrate = integrate };
        var plant = new ProcessPlantSimulator(settings, 0.1);
        var outputs = new List<double>();
        double pv = 0;
        for (int i = 0; i < 6; i++)
        {
            plant.ComputePlant(input, ref pv);
            outputs.Add(pv);
        }
        Assert.All(outputs, v => Assert.Equal(pv0, v, 9));
    }
}
