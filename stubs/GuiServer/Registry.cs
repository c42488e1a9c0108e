// Part of the GUI server stand-in (see GuiServer.cs): the registry editor's requests.
using System.Xml;

namespace GuiServer
{
    internal partial class Gui
    {
        /// <summary>An answer to a request of this kind, or null when the request is not one of them.</summary>
        private string Registry(Session s, string type, XmlElement request)
        {
            return null;
        }
    }
}
