/*
 * Stack layout whose measuring and arranging go to StackLayoutManager, which centres two rotated
 * labels vertically.
 */
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Kanban.Internals;

namespace Syncfusion.Maui.Kanban.Internals
{
    internal class StackLayoutExt : StackLayout
    {
        protected override ILayoutManager CreateLayoutManager()
        {
            return new StackLayoutManager(this);
        }
    }
}
