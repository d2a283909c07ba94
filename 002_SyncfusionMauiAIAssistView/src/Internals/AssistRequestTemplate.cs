/*
 * Hosts a request message in a grid and puts whatever view is assigned to ActualMessageView into
 * requestContentView. The grid registers itself as its own touch listener. Releasing a pointer
 * shows requestActionView, and the pointer leaving hides it. It also watches its own property
 * changes and reapplies author and action styling each time AssistView is set.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.AIAssistView.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.AIAssistView.Internals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssistRequestTemplate : SfGrid, ITouchListener
    {
        private ContentView actualMessageView;

        public AssistRequestTemplate()
        {
            InitializeComponent();
            this.PropertyChanged += OnRequestTemplatePropertyChanged;
            this.AddTouchListener(this);
        }

        public ContentView ActualMessageView

        {
            get { return actualMessageView; }
            set
            {
                actualMessageView = value;
                // Assigning Content swaps the displayed view, and a null value clears it.
                this.requestContentView.Content = value;
                this.OnPropertyChanged(nameof(this.ActualMessageView));
            }
        }

        public void OnTouch(Syncfusion.Maui.Core.Internals.PointerEventArgs e)
        {
            // Other pointer actions, such as Pressed or Moved, leave the action view's visibility
            // unchanged.
            if (e.Action is PointerActions.Released)
            {
                this.requestActionView.IsVisible = true;
            }
            else if (e.Action is PointerActions.Exited)
            {
                this.requestActionView.IsVisible = false;
            }
        }

        protected virtual void SetStyle()
        {
            // Styling is skipped while AssistViewChat is null, and the next AssistView change runs
            // this check again.
            if (this.AssistView.AssistViewChat != null)
            {
                this.requestAuthorView.SetStyle(this.AssistView, this.requestAuthorNameLabel);
                this.requestActionView.SetStyle(this.AssistView, this);
            }
        }

        private void OnRequestTemplatePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AssistView")
            {
                this.SetStyle();
            }
        }
    }
}
