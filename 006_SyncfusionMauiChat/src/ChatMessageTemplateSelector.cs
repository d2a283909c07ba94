/*
 * Picks the view template for each chat item from its runtime type and from whether its author is
 * the chat's current user. The constructor builds one DataTemplate per kind of message view and
 * attaches the owning chat to each of them. OnSelectTemplate keeps two caches keyed by item type,
 * one for outgoing items and one for incoming ones, so repeated items of the same type and
 * direction reuse the template found first. Calendar, date picker and time picker messages skip
 * the cache lookup, because their choice also depends on a per-instance input flag.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Chat.Internals;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Defines the template selector that picks the template of a chat message.
    /// </summary>
    public class ChatMessageTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Defines the chat
        /// </summary>
        private SfChat? chat;

        /// <summary>
        /// Defines the incomingtemplateCache
        /// </summary>
        private readonly Dictionary<Type, DataTemplate> incomingtemplateCache = new();

        /// <summary>
        /// Defines the outgoingtemplateCache
        /// </summary>
        private readonly Dictionary<Type, DataTemplate> outgoingtemplateCache = new();

        /// <summary>
        /// Gets or sets the OutgoingTextMessageTemplate
        /// </summary>
        private DataTemplate? OutgoingTextMessageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the CalendarMessageTemplate
        /// </summary>
        private DataTemplate? CalendarMessageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the DateTimeMessageTemplate
        /// </summary>
        private DataTemplate? DateTimeMessageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the TextMessageTemplate
        /// </summary>
        private DataTemplate? TextMessageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the TimePickerMessageTemplate
        /// </summary>
        private DataTemplate? TimePickerMessageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the IncomingHyperlinkMessageTemplate
        /// </summary>
        private DataTemplate? IncomingHyperlinkMessageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the OutgoingHyperlinkMessageTemplate
        /// </summary>
        private DataTemplate? OutgoingHyperlinkMessageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the IncomingImageMessageTemplate
        /// </summary>
        private DataTemplate? IncomingImageMessageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the OutgoingImageMessageTemplate
        /// </summary>
        private DataTemplate? OutgoingImageMessageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the CardMessageTemplate
        /// </summary>
        private DataTemplate? CardMessageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the IncomingDateTimeInputMessageTemplate
        /// </summary>
        private DataTemplate? IncomingDateTimeInputMessageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the OutgoingDateTimeInputMessageTemplate
        /// </summary>
        private DataTemplate? OutgoingDateTimeInputMessageTemplate { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChatMessageTemplateSelector"/> class.
        /// </summary>
        /// <param name="chat">The chat.</param>
        public ChatMessageTemplateSelector(SfChat chat)
        {
            // The chat is kept for the outgoing check in OnSelectTemplate, and each template gets
            // it on a ChatProperty so that views created from it can reach the control. Outgoing
            // variants set OutgoingMessageTemplate.ChatProperty and the rest set
            // BaseMessageTemplate.ChatProperty.
            this.chat = chat;
            OutgoingTextMessageTemplate = new DataTemplate(typeof(Internals.OutgoingTextMessageTemplate));
            OutgoingTextMessageTemplate.SetValue(OutgoingMessageTemplate.ChatProperty, this.chat);

            CalendarMessageTemplate = new DataTemplate(typeof(Internals.CalendarMessageTemplate));
            CalendarMessageTemplate.SetValue(BaseMessageTemplate.ChatProperty, this.chat);

            DateTimeMessageTemplate = new DataTemplate(typeof(Internals.DateTimeMessageTemplate));
            DateTimeMessageTemplate.SetValue(BaseMessageTemplate.ChatProperty, this.chat);

            TextMessageTemplate = new DataTemplate(typeof(Internals.TextMessageTemplate));
            TextMessageTemplate.SetValue(BaseMessageTemplate.ChatProperty, this.chat);

            TimePickerMessageTemplate = new DataTemplate(typeof(Internals.TimePickerMessageTemplate));
            TimePickerMessageTemplate.SetValue(BaseMessageTemplate.ChatProperty, this.chat);

            IncomingHyperlinkMessageTemplate = new DataTemplate(typeof(Internals.HyperlinkMessageTemplate));
            IncomingHyperlinkMessageTemplate.SetValue(BaseMessageTemplate.ChatProperty, this.chat);

            IncomingImageMessageTemplate = new DataTemplate(typeof(Internals.ImageMessageTemplate));
            IncomingImageMessageTemplate.SetValue(BaseMessageTemplate.ChatProperty, this.chat);

            CardMessageTemplate = new DataTemplate(typeof(Internals.CardMessageTemplate));
            CardMessageTemplate.SetValue(BaseMessageTemplate.ChatProperty, this.chat);

            OutgoingImageMessageTemplate = new DataTemplate(typeof(Internals.OutgoingImageMessageTemplate));
            OutgoingImageMessageTemplate.SetValue(OutgoingMessageTemplate.ChatProperty, this.chat);

            OutgoingHyperlinkMessageTemplate = new DataTemplate(typeof(Internals.OutgoingHyperlinkMessageTemplate));
            OutgoingHyperlinkMessageTemplate.SetValue(OutgoingMessageTemplate.ChatProperty, this.chat);

            // These two date-time input templates are shared by calendar, date picker and time
            // picker messages whose input flag is set, split only by direction.
            IncomingDateTimeInputMessageTemplate = new DataTemplate(typeof(Internals.IncomingDateTimeInputMessageTemplate));
            IncomingDateTimeInputMessageTemplate.SetValue(BaseMessageTemplate.ChatProperty, this.chat);

            OutgoingDateTimeInputMessageTemplate = new DataTemplate(typeof(Internals.OutgoingDateTimeInputMessageTemplate));
            OutgoingDateTimeInputMessageTemplate.SetValue(OutgoingMessageTemplate.ChatProperty, this.chat);
        }

        /// <summary>
        /// The OnSelectTemplate
        /// </summary>
        /// <param name="item">The item<see cref="object"/></param>
        /// <param name="container">The container<see cref="BindableObject"/></param>
        /// <returns>The <see cref="DataTemplate"/></returns>
        protected override DataTemplate? OnSelectTemplate(object? item, BindableObject container)
        {
            // A null item has no type to match, so no template is returned and nothing is cached.
            if (item == null)
            {
                return null;
            }

            var itemType = item.GetType();
            // Author has no equality operator, so this compares references: two Author objects
            // with the same Name still count as different, and such a message is treated as
            // incoming. An item that is not an ITextMessage yields a null author, which matches
            // only a null CurrentUser.
            bool isOutgoing = (item as ITextMessage)?.Author == chat.CurrentUser;
            var cache = isOutgoing ? outgoingtemplateCache : incomingtemplateCache;
            // Calendar and picker messages must be re-evaluated each time. For example, a
            // CalendarMessage with IsCalendarInput true and another with it false share one type
            // but need different templates, so a cached entry would give the second one the wrong
            // view.
            if (item is not (ICalendarMessage or IDatePickerMessage or ITimePickerMessage) && cache.TryGetValue(itemType, out var cachedTemplate))
            {
                return cachedTemplate;
            }

            // Arm order matters: the picker, hyperlink and image interfaces all extend
            // ITextMessage, so the plain text arm has to come after them or it would catch every
            // one. The input flags are read through casts to the concrete classes, so another
            // class implementing only the interface falls to the non-input template. Card messages
            // get one template for both directions, and any non-text item gets a new empty
            // DataTemplate.
            DataTemplate? template = item switch
            {
                ICalendarMessage ms => (item as CalendarMessage)?.IsCalendarInput ?? false ? (isOutgoing ? OutgoingDateTimeInputMessageTemplate : IncomingDateTimeInputMessageTemplate) : CalendarMessageTemplate,
                IDatePickerMessage dms => (item as DatePickerMessage)?.IsDatePickerInput ?? false ? (isOutgoing ? OutgoingDateTimeInputMessageTemplate : IncomingDateTimeInputMessageTemplate) : DateTimeMessageTemplate,
                ITimePickerMessage tms => (item as TimePickerMessage)?.IsTimePickerInput ?? false ? (isOutgoing ? OutgoingDateTimeInputMessageTemplate : IncomingDateTimeInputMessageTemplate) : TimePickerMessageTemplate,
                IHyperlinkMessage lms => isOutgoing ? OutgoingHyperlinkMessageTemplate : IncomingHyperlinkMessageTemplate,
                ICardMessage => CardMessageTemplate,
                IImageMessage ims => isOutgoing ? OutgoingImageMessageTemplate : IncomingImageMessageTemplate,
                ITextMessage tms => isOutgoing ? OutgoingTextMessageTemplate : TextMessageTemplate,
                _ => new DataTemplate()
            };

            // Only a non-null result is stored, overwriting any earlier entry for the type.
            // Calendar and picker results are also written here but are never read back, because
            // the lookup above skips them. An empty fallback template, once stored, is reused for
            // later items of that type and direction.
            if (template is not null)
            {
                cache[itemType] = template;
            }

            return template;
        }
    }
}
