using System;

namespace Quavero.Mobile.Pages
{
    /// <summary>
    /// Same shape as EventHandler; nothing beyond EventArgs is passed when a page closes.
    /// </summary>
    public delegate void PageClosedEventHandler(object sender, EventArgs e);
}
