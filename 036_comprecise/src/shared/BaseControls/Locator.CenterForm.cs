/*
 * Returns the top-left point that centers ScreenItem over Aligned; for example, Aligned at
 * (100,100) sized 400×300 with a 200×100 item gives (200,200).
 */
using System.Windows.Forms;
using System.Drawing;
namespace com.precise.shared.BaseControls
{
  public partial class Locator
  {
    public static Point Center(Form Aligned, Form ScreenItem)
    {
      return new System.Drawing.Point(
        Aligned.Location.X+(Aligned.Width-ScreenItem.Width)/2, 
        Aligned.Location.Y + (Aligned.Height - ScreenItem.Height) / 2);
    }
  }
}
