/*
 * Shows a copied .jpg or .png from the temp folder as an image control inside the panel.
 */
using System.Web.UI.WebControls;

namespace InternetClient.Content
{
    public class ImageContent : DocumentContent
    {
        public ImageContent(string relativeFileName)
            : base(relativeFileName) { }

        public override void Render(Panel panel)
        {
            System.Web.UI.WebControls.Image img = new System.Web.UI.WebControls.Image();
            img.ImageUrl = this._relativeFileName;
            img.BorderColor = panel.BorderColor;
            img.BorderStyle = panel.BorderStyle;
            img.BorderWidth = Unit.Pixel(1);

            // The border moves from the panel to the image: same colour and style at 1 px, with
            // the panel's own border set to 0.
            panel.BorderWidth = Unit.Pixel(0);
            panel.Controls.Add(img);
        }
    }
}
