using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
#if WINDOWS
using Microsoft.UI.Xaml.Controls;
#endif

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a custom editor view used in the chat application with support for enhanced text input capabilities.
    /// </summary>
    public class ChatEditorView : Editor
    {
        #region Fields

        /// <summary>
        /// Represents the SfChat instance associated with the ChatEditorView.
        /// </summary>
        internal SfChat Chat;

        /// <summary>
        /// The flag to check the entr key is pressed.
        /// </summary>
        private bool enterKeyPressed = false;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ChatEditorView"/> class.
        /// </summary>
        public ChatEditorView()
        {
            MinimumHeightRequest = 36;
            MaximumHeightRequest = 150;
            WireEditorEvents();
        }

        #region interal property

        /// <summary>
        /// Gets or sets a value indicating whether the enter key has been pressed.
        /// </summary>
        internal bool EnterKeyPressed
        {
            get { return enterKeyPressed; }
            set { enterKeyPressed = value; }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Sets the SfChat context for the internal chat property of the ChatEditorView.
        /// </summary>
        /// <param name="sfChat">An instance of SfChat (View container) to associate with the ChatEditorView.</param>
        internal void SetProperty(SfChat sfChat)
        {
            this.Chat = sfChat;
        }

        /// <summary>
        /// Retrieves the main page of the application.
        /// </summary>
        /// <returns>
        /// Returns the main <see cref="Microsoft.Maui.Controls.Page"/> of the application. 
        /// This may be a modal page, a navigation page's current page, or the application's primary page, 
        /// depending on the navigation state. Returns <c>null</c> if the main page cannot be determined.
        /// </returns>
        internal Microsoft.Maui.Controls.Page? GetMainPage()
        {
            if (Microsoft.Maui.IPlatformApplication.Current?.Application is Microsoft.Maui.Controls.Application app && app.Windows.Count > 0 && app.Windows[0] is Microsoft.Maui.Controls.Window window)
            {
                var mainPage = window.Page;
                if (mainPage != null)
                {
                    if (mainPage.Navigation != null && mainPage.Navigation.ModalStack != null)
                    {
                        var modalPage = mainPage.Navigation.ModalStack.LastOrDefault();
                        if (modalPage != null)
                        {
                            if (modalPage is NavigationPage modalNav)
                            {
                                return modalNav.CurrentPage;
                            }

                            return modalPage;
                        }
                    }

                    return mainPage switch
                    {
                        NavigationPage navPage => navPage.CurrentPage,
                        Shell shell => shell.CurrentPage,
                        _ => mainPage,
                    };
                }

                return null;
            }

            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Attaches the necessary events to handle the behavior of the editor.
        /// </summary>
        private void WireEditorEvents()
        {
            this.TextChanged += OnChatEditorViewTextChanged;
            this.Completed += OnChatEditorViewCompleted;
            this.Focused += ChatEditorView_Focused;
            this.Unfocused += ChatEditorView_Unfocused;
        }

        private void OnChatEditorViewCompleted(object sender, EventArgs e)
        {
            if (Chat != null && Chat.FooterView != null)
            {
                Chat.FooterView.OnEditorCompleted();
            }
        }

        private void OnChatEditorViewTextChanged(object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
        {
            if (Chat != null && Chat.FooterView != null)
            {
                Chat.FooterView.OnEditorTextChanged();
            }
        }

        private void ChatEditorView_Unfocused(object sender, FocusEventArgs e)
        {
            if (Chat != null)
            {
                if (Chat.FooterView != null)
                {
                    Chat.FooterView.SetEditorStroke();
                }
            }
        }

        private void ChatEditorView_Focused(object sender, FocusEventArgs e)
        {
            if (Chat != null)
            {
                if (Chat.FooterView != null)
                {
                    Chat.FooterView.SetEditorStroke();
                }
            }
        }

        /// <summary>
        /// Invoked whenever the handler of the <see cref="ChatEditorView"/> instance changes.
        /// </summary>
        protected override void OnHandlerChanged()
        {
#if WINDOWS
            if (Handler != null && Handler.PlatformView is Microsoft.UI.Xaml.Controls.TextBox textbox)
            {
                ApplyTextBoxStyle(textbox);
            }
#endif
            base.OnHandlerChanged();
        }

        protected override void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
#if WINDOWS
            if (Handler == null || Handler.PlatformView as TextBox == null)
            {
                return;
            }

            if (propertyName == nameof(Text))
            {
                TextBox textBox = Handler.PlatformView as TextBox;
                if (textBox != null)
                {
                    if (Chat != null && !Chat.AllowMultilineInput)
                    {
                        textBox.TextWrapping = Microsoft.UI.Xaml.TextWrapping.NoWrap;
                    }
                    else
                    {
                        textBox.TextWrapping = Microsoft.UI.Xaml.TextWrapping.Wrap;
                        AutoSize = EditorAutoSizeOption.TextChanges;
                    }

                    if (string.IsNullOrWhiteSpace(Text) && IsFocused)
                    {
                        textBox.Focus(Microsoft.UI.Xaml.FocusState.Programmatic);
                    }
                }
            }
#endif
        }

#if WINDOWS
        private void ApplyTextBoxStyle(Microsoft.UI.Xaml.Controls.TextBox textbox)
        {
            Microsoft.UI.Xaml.Style style = new Microsoft.UI.Xaml.Style(typeof(Microsoft.UI.Xaml.Controls.TextBox));
            style.Setters.Add(new Microsoft.UI.Xaml.Setter { Property = Microsoft.UI.Xaml.Controls.TextBox.BorderBrushProperty, Value = new Microsoft.UI.Xaml.Media.SolidColorBrush(Windows.UI.Color.FromArgb(0,0,0,0)) });
            style.Setters.Add(new Microsoft.UI.Xaml.Setter { Property = Microsoft.UI.Xaml.Controls.TextBox.BorderThicknessProperty, Value = new Microsoft.UI.Xaml.Thickness(0) });

            if (textbox != null)
            {
                textbox.Resources.Add(typeof(Microsoft.UI.Xaml.Controls.TextBox), style);
            }
        }
#endif

        #endregion
    }
}
