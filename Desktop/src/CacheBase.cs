/// <summary>What a scene node holds loaded (SceneNode2.LoadedStream), e.g. MipChainCache's vertex data.</summary>
public abstract class CacheBase
{
}
