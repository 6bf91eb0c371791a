using ZendaRio.JY.ControlSystems.PID;
using Xunit;

public class PidTests
{
    [Fact]
    public void Placeholder() { Assert.NotNull(new PIDController()); }
}
