internal sealed class DefaultConfig : ComponentBase
{
    public DefaultConfig()
    {
        SetBlendState(StringResolver.GetString(1490176245));
        SetRasterizerState(StringResolver.GetString(1490176130));
    }
};
