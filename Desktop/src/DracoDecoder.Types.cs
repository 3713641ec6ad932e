public sealed unsafe partial class DracoDecoder
{
    // The attribute and data-type codes the calls into dracodec_unity pass and read back.
    public enum DracoAttributeType
    {
        POSITION,
        NORMAL,
        TEX_COORD
    }

    public enum DracoDataType
    {
        DT_INT8,
        DT_UINT8,
        DT_INT16,
        DT_UINT16,
        DT_INT32,
        DT_UINT32,
        DT_INT64,
        DT_UINT64,
        DT_FLOAT32,
        DT_FLOAT64,
        DT_BOOL
    }
}
