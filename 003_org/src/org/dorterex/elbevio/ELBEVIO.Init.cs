namespace org.dorterex.elbevio
{
    using System.Text;
    using org.dorterex.html.doc;

    public partial class ELBEVIO
    {
        /// <summary>The defaults every converter starts with (called first by the constructor).</summary>
        private void init()
        {
            // Must run first, because the constructor appends to sb right after and addStyle
            // writes into moreStyles.
            sb = new StringBuilder();
            moreStyles = new ELBEVIOHtmlParser.AdditionalStyle[MAX_ADDITIONAL_STYLES];
            // Assigned directly, so the PageSize setter's checks do not run for the default.
            pageSize = A4;
            // top, left, bottom, right in points
            insets = new System.Drawing.Rectangle(20, 20, 20, 20);
        }
    }
}
