/*
 * Enumerations naming plant identification methods, control speeds, tuning rules, CHR
 * specifications, controller modes and model orders.
 */
namespace ZendaRio.JY.ControlSystems.PID
{
    public enum PlantIDMethod
    {
        SandK,
        FOPDT,
        SOPDT
    }
    
    public enum ControlSpeed
    {
        Fast,
        Normal,
        Slow
    }
    
    public enum TuningMethod
    {
        ZieglerNichols, 
        CohenCoon, 
        ChienHronesReswick, 
        InternalModelControl
    }

    public enum CHRSpecification
    {
        regular0Percent, 
        regular20Percent, 
        servo0Percent, 
        servo20Percent
    }

    /// <summary>
    /// PIDController.SetModel sets Gamma1 to 0 for IP and IPD, so proportional action acts on the
    /// PV alone. P, PI and IP get no derivative action.
    /// </summary>
    public enum PIDControlMode
    {
        P,
        PI,
        PD,
        PID,
        IPD,
        IP
    }

    public enum IMCModel
    {
        FirstOrder, 
        SecondOrder
    }
}
