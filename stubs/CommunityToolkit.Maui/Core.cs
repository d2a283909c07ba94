// Stands in for CommunityToolkit.Maui.Core: its enums, the folder record, ToObservableCollection, and toasts (shown through the platform stand-in's log).
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core;
using MauiHost;

namespace CommunityToolkit.Maui.Core
{
    public enum StatusBarStyle { Default, LightContent, DarkContent }

    public enum ToastDuration { Short, Long }

    /// <summary>A short message shown for a while.</summary>
    public interface IToast
    {
        string Text { get; }
        ToastDuration Duration { get; }
        double TextSize { get; }
        /// <summary>
        /// The toolkit's toast also has Dismiss; here a toast cannot be closed early.
        /// </summary>
        Task Show(CancellationToken token = default);
    }
}

namespace CommunityToolkit.Maui.Core.Primitives
{
    /// <summary>A folder on this machine.</summary>
    public sealed record Folder(string Path, string Name);
}

namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class ObservableCollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new(source);
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    public sealed class Toast : IToast
    {
        public string Text { get; init; } = string.Empty;
        public ToastDuration Duration { get; init; }
        public double TextSize { get; init; } = 14;

        public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
            new Toast { Text = message, Duration = duration, TextSize = textSize };

        public Task Show(CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            MauiPlatform.Write($"toast: {Text}");
            return Task.CompletedTask;
        }
    }
}
