// Part of the GUI server stand-in (see GuiServer.cs): the apptier wizards' own requests (install, edit, uninstall of each technology: the common path and os, storage, vcenter, db2, dotnet, sql, sybase, the uninstall wizard); ApptierMore.cs and ApptierWeb.cs hold the others.
using System.Xml;

namespace GuiServer
{
    internal partial class Gui
    {
        /// <summary>An answer to a request of this kind, or null when the request is not one of them.</summary>
        private string Apptier(Session s, string type, XmlElement request)
        {
            return ApptierMore(s, type, request) ?? ApptierWeb(s, type, request);
        }
    }
}
