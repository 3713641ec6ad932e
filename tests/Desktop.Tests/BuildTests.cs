using Xunit;

public class BuildTests
{
    [Fact]
    public void ProgramHasEntryPoint()
    {
        Assert.NotNull(typeof(Program).Assembly.EntryPoint);
    }
}
