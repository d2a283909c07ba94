/*
 * Derives from VerticalStackLayout instead of StackLayout, yet still swaps in StackLayoutManager
 * for all layout work.
 */
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Kanban.Internals;

namespace Syncfusion.Maui.Kanban.Internals
{
    internal class StackLayoutExt : VerticalStackLayout
    {
        protected override ILayoutManager CreateLayoutManager()
        {
            return new StackLayoutManager(this);
        }
    }
}
