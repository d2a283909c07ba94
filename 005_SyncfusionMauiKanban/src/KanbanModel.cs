namespace Syncfusion.Maui.Kanban
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Microsoft.Maui.Controls;

    /// <summary>
    /// A card of the board. The default card shows its <see cref="Title"/>, <see cref="Description"/>,
    /// <see cref="ImageURL"/>, <see cref="Tags"/> and <see cref="IndicatorFill"/>; <see cref="Category"/> is the
    /// default column mapping path. Items of other types are wrapped in a model whose <see cref="Data"/> holds them.
    /// </summary>
    public class KanbanModel : INotifyPropertyChanged
    {
        private string? title;
        private string? description;
        private object? category;
        private string? imageURL;
        private List<string>? tags;
        private Brush? indicatorFill;
        private object? data;
        private bool canShowPlaceholder;
        private DataTemplate? cardTemplate;

        /// <inheritdoc />
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>Gets or sets the title of the card.</summary>
        public string? Title { get => title; set => Set(ref title, value); }

        /// <summary>Gets or sets the description of the card.</summary>
        public string? Description { get => description; set => Set(ref description, value); }

        /// <summary>Gets or sets the category, which decides the card's column.</summary>
        public object? Category { get => category; set => Set(ref category, value); }

        /// <summary>Gets or sets the image shown beside the title.</summary>
        public string? ImageURL { get => imageURL; set => Set(ref imageURL, value); }

        /// <summary>Gets or sets the tags shown under the description.</summary>
        public List<string>? Tags { get => tags; set => Set(ref tags, value); }

        /// <summary>Gets or sets the fill of the card's indicator.</summary>
        public Brush? IndicatorFill { get => indicatorFill; set => Set(ref indicatorFill, value); }

        /// <summary>Gets or sets the item this model wraps, or null when the item is this model.</summary>
        internal object? Data { get => data; set => Set(ref data, value); }

        /// <summary>Gets or sets a value indicating whether the card is drawn as the drop placeholder of a drag.</summary>
        public bool CanShowPlaceholder { get => canShowPlaceholder; set => Set(ref canShowPlaceholder, value); }

        /// <summary>Gets or sets the template of this card.</summary>
        internal DataTemplate? CardTemplate { get => cardTemplate; set => Set(ref cardTemplate, value); }

        private void Set<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
