/*
 * Sets a diagonal text watermark on a DevExpress print link's printing system. It uses a resolved
 * font name at size 40, a blue colour and partial transparency, and draws the watermark in front
 * of the content.
 */
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;

public sealed class WatermarkHelper {
  /// <summary>
  /// Each call overwrites the link's earlier watermark settings, and a null link throws when
  /// PrintingSystem is accessed.
  /// </summary>
  public static void ApplyWatermark(LinkBase link, string text) {
    link.PrintingSystem.Watermark.Text = text;
    link.PrintingSystem.Watermark.TextDirection = DirectionMode.ForwardDiagonal;
    link.PrintingSystem.Watermark.Font = new System.Drawing.Font(StringResolver.GetString(-997609164), 40f);
    link.PrintingSystem.Watermark.ForeColor = System.Drawing.Color.DodgerBlue;
    link.PrintingSystem.Watermark.TextTransparency = 150;
    link.PrintingSystem.Watermark.ShowBehind = false;
  }
}
