/*
 * Runs Program.Main with console output captured, restoring the console even if it throws, then
 * checks the van message, the van's arrival and the sleeping driver.
 */
using System;
using System.IO;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void TheStartCallsTheVanWhoseDriverEndsAsleep()
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Program.Main();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("[message] The laundry van is on its way.", output.ToString());
        Assert.True(SchoolScene.car.carOnSchool);
        Assert.True(SchoolScene.nun.sleeping);
    }
}
