/*
 * A list entry that draws itself to a Bitmap and handles mouse down, move and up.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FingerPoint.Infrastructure.Controls
{
    public interface IKineticListItem
    {
        Bitmap Render();

        void onMouseDown(MouseEventArgs e);

        void onMouseMove(MouseEventArgs e);

        void onMouseUp(MouseEventArgs e);
    }
}
