using System.Collections.Generic;

namespace Desktop.Commands
{
    internal partial class Commands
    {
        /// <summary>
        /// The building model's renderable.
        /// </summary>
        private ViewportRenderer MeshletEngine => ProgressiveHandler.FindRenderable<ViewportRenderer>();

        /// <summary>
        /// The point clouds' renderable.
        /// </summary>
        private CloudRenderer PointCloudRenderEngine => ProgressiveHandler.FindRenderable<CloudRenderer>();

        /// <summary>
        /// The 3D map tiles' renderable.
        /// </summary>
        private TileRenderer2 GoogleTileRenderEngine => ProgressiveHandler.FindRenderable<TileRenderer2>();

        /// <summary>
        /// Sets the rooms shown as an edge grid; the hash keeps an unchanged set from being rebuilt. With no
        /// rooms the grid is dropped.
        /// </summary>
        private void SetSpaces2(List<Space> spaces, Vector4D? colorBelow, Vector4D? colorOutside, bool showGrid, bool showEdges)
        {
            SetSpaces2Hash = SpacesHashString(spaces);
            if (spaces == null)
            {
                _spacesManagerEdgeGrid?.Dispose();
                _spacesManagerEdgeGrid = null;
            }
            RequestRefresh(true);
        }

        /// <summary>
        /// Sets the raster map layer under the model. This build has no raster tile source, so the layer
        /// stays empty and only a refresh is asked for.
        /// </summary>
        private void SetTileMap(string url, string attribution, BoundingBox3 bounds, int quality, string handle)
        {
            RequestRefresh(true);
        }
    }
}
