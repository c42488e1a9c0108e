// Part of the GUI server stand-in (see GuiServer.cs): the apptier wizards of web and j2ee and the cluster modes.
using System.Xml;

namespace GuiServer
{
    internal partial class Gui
    {
        /// <summary>An answer to a request of this kind, or null when the request is not one of them.</summary>
        private string ApptierWeb(Session s, string type, XmlElement request)
        {
            return null;
        }
    }
}
