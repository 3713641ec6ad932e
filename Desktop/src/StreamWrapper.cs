/*
 * A Job over a given PollingBufferStream that rejects a null source. Its display name comes from
 * the stream. Opening the job starts that stream and returns the same instance on every call.
 */
using System;

internal sealed class StreamWrapper : Job
{
    private readonly PollingBufferStream stream;

    public StreamWrapper(PollingBufferStream source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(1490336787), StringResolver.GetString(1490336808));
        }
        stream = source;
        dmw(true);
    }

    public override string DisplayName => stream.GetName();

    protected override void __n5d4e044fcf60d8c4f5b69002() { }

    protected override void __n15a06903c54808daf999f7d4() { }

    protected override void __n3415d46c4611ce5e0adae9a1() { }

    protected override System.IO.Stream __n8f088397e6bb412fa04a0765(System.IO.FileAccess access, System.IO.FileShare share)
    {
        // Start runs on every call before the instance is returned, and the access and share
        // arguments are not used.
        stream.Start();
        return stream;
    }
}
