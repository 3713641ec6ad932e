using System;
using Newtonsoft.Json.Linq;
using Xunit;

public class ChannelTests
{
    /// <summary>An owner of page calls, answering as Commands does.</summary>
    internal sealed class Owner : ResponseSink<string>
    {
        public double Move(double x, double step = 1.5) { return x + step; }

        public void Cut(string plane) { throw new InvalidOperationException("no plane " + plane); }

        public string GetCallbackMethodName(string value) { return "Notification"; }

        public string GetError(object exception) { return ((Exception)exception).Message; }
    }

    /// <summary>Runs one page message; gives the callback, the result and the status of the reply.</summary>
    private static (string, string, string) Call(string message)
    {
        (string, string) reply = new CommandDispatcher<Owner, string>(new Owner()).GetPendingCommand(message).Value;
        JObject json = JObject.Parse(reply.Item2);
        return (reply.Item1, json["result"].ToString(), (string)json["status"]);
    }

    [Fact]
    public void ArgumentsBindByNameAndAbsentOnesTakeTheirDefaults()
    {
        Assert.Equal(("cb", "3", "Success"), Call("cb@Move@{\"args\":{\"step\":2,\"x\":1}}"));
        Assert.Equal(("cb", "2.5", "Success"), Call("cb@Move@{\"args\":{\"x\":1}}"));
    }

    [Fact]
    public void FailedCallsAnswerWithTheirError()
    {
        (string callback, string missing, string status) = Call("cb@Move@{\"args\":{\"step\":2}}");
        Assert.Equal(("cb", "MissingArgument"), (callback, status));
        Assert.Contains(" x", missing);
        Assert.Equal("InvalidArgument", Call("cb@Move@{\"args\":{\"x\":\"far\"}}").Item3);
        Assert.Equal(("cb", "no plane z", "Failure"), Call("cb@Cut@{\"args\":{\"plane\":\"z\"}}"));
        (_, string unknown, status) = Call("cb@Fly@{\"args\":{}}");
        Assert.Equal("MethodNotFound", status);
        Assert.Contains("Fly", unknown);
        (callback, _, status) = Call("cb@Move");
        Assert.Equal(("Notification", "InvalidArgument"), (callback, status));
    }
}
