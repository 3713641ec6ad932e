using Serilog;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using static CommandRecorder;
/// <summary>   Image streaming. </summary>
public static class
ImageGrouping
{
    /// <summary>   Gets the bounds of the image. </summary>
    /// <param name="_vertices">    The vertices. </param>
    /// <param name="texWidth">     The width of the texture. </param>
    /// <param name="texHeight">    Height of the texture. </param>
    /// <returns>   The image bounds. </returns>
    private static Rectangle
    GetImageBounds(Float2[] _vertices, System.Int32 texWidth, System.Int32 texHeight)
    {
        // Min starts at the far edge and max at zero, so with no vertices the result is (size-1,
        // size-1) with width and height 2-size, a negative rectangle.
        System.Int32 minX = texWidth - 1;
        System.Int32 minY = texHeight - 1;
        System.Int32 maxX = 0;
        System.Int32 maxY = 0;
        foreach(var vert in _vertices)
        {
            // Vertex coordinates are scaled to pixel indices, so 0..1 maps to 0..size-1; a 0.5 on
            // a 512-wide texture gives x 255. Values outside 0..1 give bounds outside the texture.
            System.Int32 x = (System.Int32)((texWidth - 1) * vert.X);
            System.Int32 y = (System.Int32)((texHeight - 1) * vert.Y);
            minX = System.Math.Min(minX, x);
            minY = System.Math.Min(minY, y);
            maxX = System.Math.Max(maxX, x);
            maxY = System.Math.Max(maxY, y);
        }
        // The +1 makes the bounds inclusive: vertices at x 10 and 20 give a width of 11 pixels.
        System.Int32 w = maxX - minX + 1;
        System.Int32 h = maxY - minY + 1;
        Rectangle imageBounds = new Rectangle(minX, minY, w, h);
        return imageBounds;
    }

    /// <summary>
    /// Resizes an image.
    /// </summary>
    /// <exception cref="IOException">
    /// Thrown when an I/O failure occurred.
    /// </exception>
    /// <param name="imageData">    Information describing the image. </param>
    /// <param name="width">        [out] The width. </param>
    /// <param name="height">       [out] The height. </param>
    /// <returns>   An array of byte. </returns>
    private static
    System.Byte[]
    ResizeImage(System.Byte[] imageData, out System.Int32 width, out System.Int32 height)
    {
        using (MemoryStream stream = new MemoryStream(imageData))
        {
            using (Image image = Image.FromStream(stream))
            {
                width = image.Width; 
                height = image.Height;

                System.Int32 maxWidth = 512;
                System.Int32 maxHeight = 16382;
                // Images within both limits are returned as the original bytes; only oversized
                // ones are re-encoded as JPEG, each dimension clamped on its own, so the aspect
                // ratio is not kept (1024x256 becomes 512x256).
                if ((width > maxWidth)
                ||
                (height > maxHeight))
                {
                    if (width > maxWidth)
                    {
                        width = maxWidth;  
                    }
                    if (height > maxHeight)
                    {
                        height = maxHeight; 
                    }

                    using (Bitmap resized = new Bitmap(width, height))
                    {
                        using (Graphics graphics = Graphics.FromImage(resized)) { graphics.DrawImage(image, 0, 0, width, height); }
                        using (MemoryStream output = new MemoryStream()) { resized.Save(output, System.Drawing.Imaging.ImageFormat.Jpeg); return output.ToArray(); }
                    }
                }
                else
                {
                    return imageData;
                }
            }
        }
    }

    /// <summary>   Patches the resource entries described by resourceEntries. </summary>
    /// <param name="resourceEntries">  List of resource entries. </param>
    /// <returns>   A list of TileImage patches. </returns>
    private static List<TileImage>
    CreateTiles(IDictionary<System.Int32, TileBinding> resourceEntries)
    {
        KeyValuePair<System.Int32, TileBinding> kvp; 
        List<TileImage> patches = new List<TileImage>();
        foreach(KeyValuePair<System.Int32, TileBinding> kvp_iter in resourceEntries)
        {
            kvp = kvp_iter;
            System.Int32 texId = kvp.Key;
            MeshData resourceEntry = kvp.Value.Source;
            if (resourceEntry.imageData is null)
            {
                continue;
            }
            // The image bytes are replaced in the source entry itself, so the binding keeps the
            // resized data after this call.
            resourceEntry.imageData = ResizeImage(resourceEntry.imageData, out System.Int32 width, out System.Int32 height);
            // Bounds use the size after resizing, so the tile's pixel rectangle matches the stored
            // bytes.
            Rectangle imageBounds = GetImageBounds(resourceEntry.UvData, width, height);
            TileImage patch = new TileImage(resourceEntry.imageData, texId, imageBounds, width, height);
            patches.Add(patch);
        }
        return patches;
    }

    /// <summary>   Bin textures. </summary>
    /// <param name="resourceEntries">  List of resource entries. </param>
    /// <param name="guid">             Unique identifier. </param>
    /// <returns>   A list of atlas pages. </returns>
    public static List<PageAtlas>
    BuildGroups(IDictionary<System.Int32, TileBinding> resourceEntries, System.String guid)
    {
        var patches = CreateTiles(resourceEntries);
        // Tallest first, then widest, so large tiles claim page space before small ones fill the
        // gaps.
        var allPatchesSorted = patches.OrderByDescending(x => x.GetHeight()).ThenByDescending(x => x.GetWidth()).ToList();
        var allBinPatches = new List<PageAtlas>();

        // One page exists even with no tiles, so an empty input still saves a page with index 0.
        var currentBinPatches = new PageAtlas();
        allBinPatches.Add(currentBinPatches);

        foreach(var patch in allPatchesSorted)
        {
            // A tile that does not fit starts a new page and pages are never revisited; the result
            // of the second add is not checked, so a tile too big for an empty page is silently
            // left out.
            if (!currentBinPatches.TryAddTile(patch))
            {
                currentBinPatches = new PageAtlas();
                allBinPatches.Add(currentBinPatches);
                currentBinPatches.TryAddTile(patch);
            }
        }
        for(System.Int32 i = 0; i < allBinPatches.Count; i++)
        {
            // Pages are saved under the same guid with their position as index, so the order here
            // fixes each page's index.
            allBinPatches[i].SavePage(guid, i);
        }
        return allBinPatches;
    }
}
