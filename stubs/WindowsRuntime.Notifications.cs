// Stand-in for the Windows Runtime badge notifications (Windows.UI.Notifications) and their XML document
// (Windows.Data.Xml.Dom), which need Windows and a taskbar. The application's badge is kept here as its XML
// (BadgeUpdater.Value, null when cleared) and each change is written to standard error as "badge: <xml>".
using System;
using DomDocument = System.Xml.XmlDocument;
using DomElement = System.Xml.XmlElement;

namespace Windows.Data.Xml.Dom
{
    public sealed class XmlDocument
    {
        internal readonly DomDocument Document = new DomDocument();

        public XmlElement CreateElement(string tagName)
        {
            return new XmlElement(Document.CreateElement(tagName));
        }

        public void AppendChild(XmlElement element)
        {
            Document.AppendChild(element.Element);
        }

        public string GetXml()
        {
            return Document.OuterXml;
        }
    }

    public sealed class XmlElement
    {
        internal readonly DomElement Element;

        internal XmlElement(DomElement element)
        {
            Element = element;
        }

        public void SetAttribute(string attributeName, string attributeValue)
        {
            Element.SetAttribute(attributeName, attributeValue);
        }
    }
}

namespace Windows.UI.Notifications
{
    using Windows.Data.Xml.Dom;

    public sealed class BadgeNotification
    {
        public BadgeNotification(XmlDocument content)
        {
            Content = content;
        }

        public XmlDocument Content { get; }
    }

    public sealed class BadgeUpdater
    {
        /// <summary>The badge the application shows, as XML; null when none.</summary>
        public static string Value { get; private set; }

        public void Update(BadgeNotification notification)
        {
            Show(notification.Content.GetXml());
        }

        public void Clear()
        {
            Show(null);
        }

        private static void Show(string value)
        {
            Value = value;
            Console.Error.WriteLine("badge: " + value);
        }
    }

    public static class BadgeUpdateManager
    {
        public static BadgeUpdater CreateBadgeUpdaterForApplication()
        {
            return new BadgeUpdater();
        }
    }
}
