/*
 * Sets or clears the application's badge through the Windows badge notification API. SetBadge
 * turns a BadgeType (and a count for Number) into a value string with BadgeNotificationGlyph. It
 * wraps that value in a one-element badge XML document and sends it to the application's badge
 * updater. None, or Number with a zero count, goes to ClearBadge instead. Both public paths return
 * without doing anything when AppState.IsPackaged() is false.
 */
using Windows.UI.Notifications;

public sealed class BadgeNotifier
{
    public enum BadgeType
    {
        None = 0,
        Activity = 1,
        Alarm = 2,
        Alert = 3,
        Attention = 4,
        Available = 5,
        Away = 6,
        Busy = 7,

        Error = 8,
        NewMessage = 9,
        Paused = 10,
        Playing = 11,
        Unavailable = 12,

        Number = 100
    }

    /// <summary>
    /// Maps each status kind to its badge value name and Number to the decimal count. None, and any
    /// value not listed, falls through to "error".
    /// </summary>
    static string BadgeNotificationGlyph( BadgeType badgeType, int number )
    {
        switch ( badgeType )
        {
            case BadgeType.Activity:
                return "activity";
            case BadgeType.Alarm:
                return "alarm";
            case BadgeType.Alert:
                return "alert";
            case BadgeType.Attention:
                return "attention";
            case BadgeType.Available:
                return "available";
            case BadgeType.Away:
                return "away";
            case BadgeType.Busy:
                return "busy";

            case BadgeType.Error:
                return "error";
            case BadgeType.NewMessage:
                return "newMessage";
            case BadgeType.Paused:
                return "paused";
            case BadgeType.Playing:
                return "playing";
            case BadgeType.Unavailable:
                return "unavailable";

            case BadgeType.Number:
                // Example: SetBadge(Number, 12) produces the value "12". A count of 0 never
                // reaches here from SetBadge, because it clears first.
                return number.ToString();

        }

        return "error";
    }

    public static void ClearBadge()
    {
        if ( AppState.IsPackaged() == false )
            return;

        BadgeUpdateManager.CreateBadgeUpdaterForApplication().Clear();
    }

    public static void SetBadge( BadgeType badgeType, int number )
    {
        // The clear check runs before the packaged check, so an unpackaged app still returns
        // quietly through ClearBadge's own check.
        if ( badgeType == BadgeType.None || ( badgeType == BadgeType.Number && number == 0 ) )
        {
            ClearBadge();
            return;
        }

        if ( AppState.IsPackaged() == false )
            return;

        // Builds <badge value="..."/>. For example, Alert gives value="alert".
        Windows.Data.Xml.Dom.XmlDocument badgeXml = new Windows.Data.Xml.Dom.XmlDocument();

        Windows.Data.Xml.Dom.XmlElement badgeElement = badgeXml.CreateElement( "badge" );
        badgeElement.SetAttribute( "value", BadgeNotificationGlyph( badgeType, number ) );
        badgeXml.AppendChild( badgeElement );

        BadgeNotification badge = new BadgeNotification( badgeXml );
        BadgeUpdateManager.CreateBadgeUpdaterForApplication().Update( badge );
    }

}
