/*
 * One tree node: a key, a layer number, child nodes and a ChildrenURL string.
 */
namespace BimServer.Rendering.PointClouds.Contracts
{
    public class PointCloudProcessingNode
    {
        public string Key { get; set; }

        public string ChildrenURL { get; set; }

        public int Layer { get; set; }

        public PointCloudProcessingNode[] Children { get; set; }
    }
}
