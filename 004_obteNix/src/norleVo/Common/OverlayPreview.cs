using System.Windows.Forms;

namespace norleVo.Common
{
    /// <summary>The preview of the client's header in the editor.</summary>
    public class OverlayPreview : Control
    {
    }
}
