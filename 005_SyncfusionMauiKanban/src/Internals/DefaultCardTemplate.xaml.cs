/*
 * Builds the default Kanban card view from its XAML and ties the card and tag colors to named
 * theme resource keys. The constructor loads the XAML elements first and then attaches dynamic
 * resource references, so the colors follow later changes to those resource values. Tag borders
 * get the same binding from a binding-context handler.
 */
using Syncfusion.Maui.Kanban.Internals;
using Syncfusion.Maui.Themes;
using System;
using System.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;

namespace Syncfusion.Maui.Kanban.Internals
{
    /// <summary>
    /// Represents the default card template for Kanban.
    /// </summary>
    [Browsable(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultCardTemplate : ContentView
    {

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultCardTemplate"/> class.
        /// </summary>
        public DefaultCardTemplate()
        {
            // Must run before InitializeTheme, because it creates the named elements such as
            // border and cardTitle that InitializeTheme uses.
            this.InitializeComponent();
            // based on theme the styles will load.
            this.InitializeTheme();
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Asks the card indicator to redraw itself.
        /// </summary>
        internal void InvalidateDrawable()
        {
            this.cardIndicator.InvalidateDrawable();
        }
        #endregion

        #region Private Methods

        private void InitializeTheme()
        {
            // Re-bind resources dynamically
            this.border.SetDynamicResource(Border.BackgroundProperty, "SfKanbanCardBackgroundColor");
            this.border.SetDynamicResource(Border.StrokeProperty, "SfKanbanCardBorderColor");
            this.cardDescription.SetDynamicResource(Label.TextColorProperty, "SfKanbanCardTextColor");
            this.cardTitle.SetDynamicResource(Label.TextColorProperty, "SfKanbanCardTitleColor");
        }

        /// <summary>
        /// Handle binding context changed event
        /// </summary>
        private void OnTagBorderBindingContextChanged(object sender, EventArgs e)
        {
            // Senders that are not TagBorderView are ignored.
            if (sender is TagBorderView tagBorder)
            {
                // Re-bind resources dynamically
                tagBorder.SetDynamicResource(Border.BackgroundProperty, "SfKanbanCardTagBackgroundColor");

                // Only Label content gets the tag text color. Other content is left unchanged.
                if (tagBorder.Content is Label tagLabel)
                {
                    tagLabel.SetDynamicResource(Label.TextColorProperty, "SfKanbanCardTagTextColor");
                }
            }
        }
        #endregion
    }
}
