/*
 * Holds the settings of a processed point cloud as plain settable properties: a point count,
 * integer mode and method selectors, a Min/Max box and a GlobalOffset stored as nested vectors, a
 * Step value, a processing state and a layer count.
 */
namespace BimServer.Rendering.PointClouds.Contracts
{
    public class PointCloudProcessingData
    {
        public int FileFormatVersion { get; set; }

        public ulong NumberOfPoints { get; set; }

        public int AuxMode { get; set; }

        public int ColorMode { get; set; }

        public int NormalMode { get; set; }

        public int DensityMode { get; set; }

        public int ClassificationMode { get; set; }

        public int ClassificationMethod { get; set; }

        public int SegmentationMode { get; set; }

        public int SegmentationMethod { get; set; }

        public SerializableVec3 Min { get; set; }

        public SerializableVec3 Max { get; set; }

        public SerializableVec3 GlobalOffset { get; set; }

        public double Step { get; set; }

        public int ProcessingState { get; set; }

        public int NumberOfLayers { get; set; }

        public class SerializableVec3
        {
            public double X;
            public double Y;
            public double Z;

            /// <summary>
            /// Copies the three public fields into a global Vector3.
            /// </summary>
            public global::Vector3 ToDouble3()
            {
                return new global::Vector3(X, Y, Z);
            }
        }
    }
}
