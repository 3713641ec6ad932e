/// <summary>
/// The kind of fix a receiver reports, by its sentence code 0 to 8 (EventPayload.ParseIndicatorType);
/// GpsFixRecord writes the same codes under the names One to Eight and None.
/// </summary>
internal enum Algorithm
{
    Undetermined,
    Autonomous,
    ReceiverDifferential,
    SatelliteDifferential,
    PrecisePositioningService,
    RealTimeKinematic,
    FloatRtk,
    Estimated,
    Manual,
    Simulator,
    One = Autonomous,
    Two = ReceiverDifferential,
    Three = SatelliteDifferential,
    Four = PrecisePositioningService,
    Five = RealTimeKinematic,
    Six = FloatRtk,
    Seven = Estimated,
    Eight = Manual,
    None = Simulator,
}
