namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Header of a group keyed by a date: the Key as weekday, day and month, e.g. "Friday 3 May".
    /// </summary>
    public class GroupHeaderDateTemplate : GroupHeaderTemplate
    {
        public GroupHeaderDateTemplate()
            : base("{0:dddd d MMMM}")
        {
        }
    }
}
