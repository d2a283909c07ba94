using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.AIAssistView.Helpers;
using Syncfusion.Maui.Chat;
using Syncfusion.Maui.DataSource;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Template selector class used to select data template based on item type.
    /// </summary>
    internal class AssistItemTemplateSelector : DataTemplateSelector
    {
        #region Fields

        readonly SfAIAssistView assistView;
        readonly RequestItemTemplateSelector requestTemplateSelector;
        readonly ResponseItemTemplateSelector responseTemplateSelector;
        readonly DataTemplate responseShimmerTemplate;

        readonly Dictionary<Type, DataTemplate> requestTemplateCache = new Dictionary<Type, DataTemplate>();
        readonly Dictionary<Type, DataTemplate> responseTemplateCache = new Dictionary<Type, DataTemplate>();

        #endregion
        #region Constructor
        public AssistItemTemplateSelector(SfAIAssistView sfAssistView)
        {
            this.assistView = sfAssistView;
            requestTemplateSelector = new RequestItemTemplateSelector();
            responseTemplateSelector = new ResponseItemTemplateSelector();
            responseShimmerTemplate = new DataTemplate(typeof(Syncfusion.Maui.AIAssistView.Internals.AssistShimmerTemplate));
        }
        #endregion

        #region Internal methods

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Templates chosen by the built-in selectors are cached per item type and per side
            // (request or response). A template or DataTemplateSelector assigned to the view is not
            // cached, so it is asked for every item and later changes to it take effect.
            var itemType = item.GetType();
            // An item that does not implement IAssistItem becomes null here, and CheckForRequester
            // then returns false, so that item is treated as a response.
            var isRequestItem = CheckForRequester(item as IAssistItem);
            var templateCache = isRequestItem ? requestTemplateCache : responseTemplateCache;
            var usesCache = (isRequestItem ? assistView.RequestItemTemplate : assistView.ResponseItemTemplate) == null;
            if (usesCache && templateCache.TryGetValue(itemType, out var cachedTemplate))
                return cachedTemplate;

            DataTemplate? selected = null;
            // Shimmer items are only recognised on the response side. The check is an exact type
            // match, so a subclass of AssistShimmerItem goes through SelectItemTemplate instead.
            if (!isRequestItem && itemType == typeof(AssistShimmerItem))
            {
                selected = responseShimmerTemplate;
            }
            else
            {
                selected = SelectItemTemplate(isRequestItem, item, container);
            }

            // A null result from a selector is replaced by an empty DataTemplate, which is cached
            // only when the built-in selectors are in use.
            if (selected != null)
                SetTemplateAssistViewProperty(selected, isRequestItem, itemType);
            else
                selected = new DataTemplate();

            // When the built-in selectors are in use, the cache is written even for the empty
            // fallback, so they are never asked again for this type.
            if (usesCache)
                templateCache[itemType] = selected;
            return selected;
        }

        private DataTemplate SelectItemTemplate(bool isRequestItem, object item, BindableObject container)
        {
            // A template the user sets takes priority over the built-in selectors. A
            // DataTemplateSelector assigned there is resolved here, so the returned value is
            // always a concrete template.
            if (isRequestItem && assistView.RequestItemTemplate != null)
            {
                if (assistView.RequestItemTemplate is DataTemplateSelector selector)
                    return selector.SelectTemplate(item, container);
                return assistView.RequestItemTemplate;
            }
            
            if (!isRequestItem && assistView.ResponseItemTemplate != null)
            {
                if (assistView.ResponseItemTemplate is DataTemplateSelector selector)
                    return selector.SelectTemplate(item, container);
                return assistView.ResponseItemTemplate;
            }

            return isRequestItem
                ? requestTemplateSelector.SelectTemplate(item, container)
                : responseTemplateSelector.SelectTemplate(item, container);
        }

        /// <summary>
        /// Every branch stamps the same assist view onto the template through
        /// SfGrid.AssistViewProperty. The shared template instance is the same one that is stored
        /// in the cache.
        /// </summary>
        private void SetTemplateAssistViewProperty(DataTemplate template, bool isRequestItem, Type itemType)
        {
            if (isRequestItem)
            {
                template.SetValue(SfGrid.AssistViewProperty, assistView);
            }
            else
            {
                if (itemType == typeof(AssistShimmerItem))
                    template.SetValue(SfGrid.AssistViewProperty, assistView);
                else
                    template.SetValue(SfGrid.AssistViewProperty, assistView);
            }
        }

        /// <summary>
        /// Method to check if the message is sent by user as request item or by chatbot as response item.
        /// </summary>
        /// <param name="item">Represents the item to check.</param>
        /// <returns>Returns true if the message is request item otherwise false.</returns>
        private bool CheckForRequester(IAssistItem? item)
        {
            // An item counts as a request if it is explicitly flagged as requested, or if its
            // Profile equals the current user. A null CurrentUser disables the profile check, so a
            // null Profile never matches it.
            return item?.IsRequested == true || (assistView.CurrentUser != null && item?.Profile == assistView.CurrentUser);
        }

        #endregion
    }

    /// <summary>
    /// Template selector class used to select data template based on type of item for request items in assist view.
    /// </summary>
    public class RequestItemTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate requestItemTemplate;
        readonly DataTemplate requestImageItemTemplate;
        readonly DataTemplate requestHyperlinkItemTemplate;

        public RequestItemTemplateSelector()
        {
            requestItemTemplate = new DataTemplate(typeof(Syncfusion.Maui.AIAssistView.Internals.RequestItemTemplate));
            requestImageItemTemplate = new DataTemplate(typeof(Syncfusion.Maui.AIAssistView.Internals.RequestImageItemTemplate));
            requestHyperlinkItemTemplate = new DataTemplate(typeof(Syncfusion.Maui.AIAssistView.Internals.RequestHyperlinkItemTemplate));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Order matters: the more derived types must be tested before AssistItem, or every
            // hyperlink and image item would fall into the plain text template.
            switch (item)
            {
                case AssistHyperlinkItem:
                    return requestHyperlinkItemTemplate;
                case AssistImageItem:
                    return requestImageItemTemplate;
                case AssistItem:
                    return requestItemTemplate;
                // Types that are not AssistItem get a fresh empty template on every call.
                default: return new DataTemplate();
            }
        }
    }

    /// <summary>
    /// Template selector class used to select data template based on type of item for response items in assist view.
    /// </summary>
    public class ResponseItemTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate responseItemTemplate;
        readonly DataTemplate responseImageItemTemplate;
        readonly DataTemplate responseCardItemTemplate;
        readonly DataTemplate responseHyperlinkItemTemplate;

        public ResponseItemTemplateSelector()
        {
            responseItemTemplate = new DataTemplate(typeof(Syncfusion.Maui.AIAssistView.Internals.ResponseItemTemplate));
            responseImageItemTemplate = new DataTemplate(typeof(Syncfusion.Maui.AIAssistView.Internals.ResponseImageItemTemplate));
            responseHyperlinkItemTemplate = new DataTemplate(typeof(Syncfusion.Maui.AIAssistView.Internals.ResponseHyperlinkItemTemplate));
            responseCardItemTemplate = new DataTemplate(typeof(Syncfusion.Maui.AIAssistView.Internals.ResponseCardItemTemplate));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // As with requests, the derived types come before AssistItem. Card items only have a
            // response template; on the request side they fall to the plain text template.
            switch (item)
            {
                case AssistHyperlinkItem:
                    return responseHyperlinkItemTemplate;
                case AssistImageItem:
                    return responseImageItemTemplate;
                case AssistCardItem:
                    return responseCardItemTemplate;
                case AssistItem:
                    return responseItemTemplate;
                default: return new DataTemplate();
            }
        }
    }
}
