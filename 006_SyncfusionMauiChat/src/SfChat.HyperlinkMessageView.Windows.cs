/*
 * Opens a hyperlink message's Url with the system launcher when any of the four hyperlink views is
 * tapped. It also defines the labels that show a link's Url, title and summary text. The four view
 * classes add nothing to HyperlinkGestureListener, so they share its tap handling and differ only
 * as types. Each label sets its own font size, character spacing and line limits, with a taller
 * line height on WinUI.
 */
using System;
using Microsoft.Maui.ApplicationModel;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;
using System.Runtime.CompilerServices;

namespace Syncfusion.Maui.Chat
{
    internal class HyperlinkGestureListener : ContentView, ITapGestureListener
    {
        private SfChat chat;

        public HyperlinkGestureListener()
        {
            this.AddGestureListener(this);
        }

        /// <summary>
        /// The method is async void to match the void listener method, so exceptions must be caught
        /// here. Launcher failures are written to debug output and nothing else happens.
        /// </summary>
        public async void OnTap(TapEventArgs e)
        {
            var hyperlinkMessage = this.BindingContext as HyperlinkMessage;
            if (hyperlinkMessage != null && Uri.TryCreate(hyperlinkMessage.Url, UriKind.Absolute, out var uri))
            {
                // A null, relative or malformed Url is not opened, and the launch is awaited so its
                // failures reach this handler.
                try
                {
                    await Launcher.OpenAsync(uri);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex);
                }
            }
        }

        internal void SetProperties(SfChat chat)
        {
            this.chat = chat;
        }
    }

    internal class IncomingHyperlinkUrlLabelView : HyperlinkGestureListener
    {
    }

    internal class OutgoingHyperlinkUrlLabelView : HyperlinkGestureListener
    {
    }

    internal class IncomingHyperlinkDetailsViewFrameView : HyperlinkGestureListener
    {
    }

    internal class OutgoingHyperlinkDetailsViewFrameView : HyperlinkGestureListener
    {
    }

    internal class HyperlinkUrlLabel : Syncfusion.Maui.Chat.Helpers.SfLabel
    {
        public HyperlinkUrlLabel()
        {
            InitializeHyperlinkUrlTextLabel();
        }

        private void InitializeHyperlinkUrlTextLabel()
        {
            this.LineHeight = Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.WinUI ? 1.4 : 1.2;
            this.CharacterSpacing = 0.4;
            // No binding source is passed, unlike the style bindings elsewhere. Text, AutomationId
            // and the screen-reader description all follow the message's Url.
            this.SetBinding(Label.TextProperty, BindingHelper.CreateBinding(nameof(IHyperlinkMessage.Url), (IHyperlinkMessage message) => message.Url, null, BindingMode.Default, null, null, null));
            this.FontSize = 12;

            // Any existing AutomationId value is cleared before the binding is set, so the id
            // comes from the Url binding.
            this.ClearValue(AutomationIdProperty);
            this.SetBinding(AutomationIdProperty, BindingHelper.CreateBinding(nameof(IHyperlinkMessage.Url), (IHyperlinkMessage item) => item.Url, null, BindingMode.Default, null, null, null));
            this.SetBinding(Microsoft.Maui.Controls.SemanticProperties.DescriptionProperty, BindingHelper.CreateBinding(nameof(IHyperlinkMessage.Url), (IHyperlinkMessage item) => item.Url, null, BindingMode.Default, null, null, null));
        }
    }

    internal class HyperlinkTitleLabel : Syncfusion.Maui.Chat.Helpers.SfLabel
    {
        public HyperlinkTitleLabel()
        {
            LineHeight = Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.WinUI ? 1.5 : 1.2;
            FontSize = 12;
            FontAttributes = FontAttributes.Bold;
            // The title is held to one line and the content label to two, with tail truncation
            // marking text that is cut off.
            LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation;
            CharacterSpacing = 0.5;
            MaxLines = 1;
        }
    }

    internal class HyperlinkContentLabel : Syncfusion.Maui.Chat.Helpers.SfLabel
    {
        public HyperlinkContentLabel()
        {
            LineHeight = Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.WinUI ? 1.5 : 1.2;
            FontSize = 11;
            CharacterSpacing = 0.5;
            MaxLines = 2;
            LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation;
        }
    }
}
