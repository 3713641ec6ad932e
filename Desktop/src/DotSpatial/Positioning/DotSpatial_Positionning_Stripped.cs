/*
 * Unit and device-classification enumerations, declared without an access modifier and so internal
 * to this assembly. AreaUnit, DistanceUnit and SpeedUnit number their members from zero in
 * declaration order, while DeviceClass and ServiceClass use explicit hexadecimal values.
 */
namespace DotSpatial.Positioning
{
    enum AreaUnit
    {
        SquareKilometers,
        SquareMeters,
        SquareCentimeters,
        SquareStatuteMiles,
        SquareNauticalMiles,
        SquareFeet,
        SquareInches,
        Acres
    }
    enum DeviceClass
    {
        /// <summary>
        /// Values step by 0x100 within bits 8 to 12, and Unclassified sets all five.
        /// </summary>
        Miscellaneous = 0x0000,

        Computer = 0x0100,

        Phone = 0x0200,

        LAN = 0x0300,

        AudioVideo = 0x0400,

        Peripheral = 0x0500,

        Imaging = 0x0600,

        Unclassified = 0x1F00
    }

    enum DistanceUnit
    {
        Kilometers,
        Meters,
        Centimeters,
        NauticalMiles,
        StatuteMiles,
        Feet,
        Inches,
    }

    enum ServiceClass
    {
        None = 0,

        LimitedDiscoverableMode = 0x002000, // Bit 13

        Positioning = 0x010000, // Bit 16

        Networking = 0x020000, // Bit 17

        Rendering = 0x040000, // Bit 18

        Capturing = 0x080000, // Bit 19

        ObjectTransfer = 0x100000, // Bit 20

        Audio = 0x200000, // Bit 21

        Telephony = 0x400000, // Bit 22

        Information = 0x800000, // Bit 23

        /// <summary>
        /// 0xFFE000 sets bits 13 through 23, covering every flag above, as well as bits 14 and 15,
        /// which no named member uses.
        /// </summary>
        All = 0xFFE000
    }

    enum SpeedUnit
    {
        Knots,
        StatuteMilesPerHour,
        KilometersPerHour,
        KilometersPerSecond,
        FeetPerSecond,
        MetersPerSecond
    }
}
