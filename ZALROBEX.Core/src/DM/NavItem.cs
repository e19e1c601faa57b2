/*
 * An id and text pair. ToString returns Text, so list controls that display objects show the text.
 */
namespace ZALROBEX.Core.DM
{
    public class NavItem
    {
        public NavItem(int id, string text)
        {
            Id = id;
            Text = text;
        }
        public int Id { get; set; }

        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
