namespace RalsaRo.RPC
{
    /// <summary>
    /// Marks a service method whose call returns nothing and is not awaited by the TypeScript client.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class FireAndForget : System.Attribute { }

    /// <summary>
    /// Marks a member that the TypeScript client leaves out.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property | System.AttributeTargets.Method)]
    public class NoAngular : System.Attribute { }
}
