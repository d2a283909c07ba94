using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// An annotation on a PDF page: its author, text, last change and replies.
    /// </summary>
    public abstract class Annotation : INotifyPropertyChanged
    {
        string? author;
        string? text;
        DateTime modifiedDate = DateTime.Now;
        bool isConfirmed;

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>Gets or sets who made the annotation.</summary>
        public string? Author { get => author; set => Set(ref author, value); }

        /// <summary>Gets or sets the annotation's text (its note or comment).</summary>
        public string? Text { get => text; set => Set(ref text, value); }

        /// <summary>Gets or sets when the annotation last changed.</summary>
        public DateTime ModifiedDate { get => modifiedDate; set => Set(ref modifiedDate, value); }

        /// <summary>Gets the replies.</summary>
        public ObservableCollection<Comment> Comments { get; } = new();

        /// <summary>Gets or sets whether the user confirmed the annotation's content (it is no longer pending).</summary>
        public bool IsConfirmed { get => isConfirmed; set => Set(ref isConfirmed, value); }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>A reply to an annotation.</summary>
    public class Comment
    {
        public string? Author { get; set; }

        public string? Text { get; set; }

        public DateTime? ModifiedDate { get; set; }
    }

    /// <summary>How the border of a shape is drawn.</summary>
    public enum BorderStyle { Solid, Cloudy }

    /// <summary>How the end of a line is drawn.</summary>
    public enum LineEndingStyle { None, Open }

    public class SquareAnnotation : Annotation { }

    public class CircleAnnotation : Annotation { }

    public class FreeTextAnnotation : Annotation { }

    public class HighlightAnnotation : Annotation { }

    public class UnderlineAnnotation : Annotation { }

    public class StrikeOutAnnotation : Annotation { }

    public class SquigglyAnnotation : Annotation { }

    public class StickyNoteAnnotation : Annotation { }

    public class PolylineAnnotation : Annotation { }

    public class InkAnnotation : Annotation
    {
        /// <summary>Gets or sets whether the ink is a handwritten signature.</summary>
        public bool IsSignature { get; set; }
    }

    public class StampAnnotation : Annotation
    {
        /// <summary>Gets or sets whether the stamp is a signature.</summary>
        public bool IsSignature { get; set; }
    }

    public class LineAnnotation : Annotation
    {
        /// <summary>Gets or sets the line ending (an open ending draws an arrow).</summary>
        public LineEndingStyle LineEndingStyle { get; set; }
    }

    public class PolygonAnnotation : Annotation
    {
        /// <summary>Gets or sets the border style (a cloudy border draws a cloud).</summary>
        public BorderStyle BorderStyle { get; set; }
    }
}
