// Stand-in for the control vendor's Syncfusion.Maui.Core.AnimationType (the busy indicator's animations); added by the
// shared UI library (SharedMauiXamlStylesLibrary.Syncfusion), whose SfBusyIndicatorExt takes it. Only the value the app uses.
namespace Syncfusion.Maui.Core;

/// <summary>The animation a busy indicator plays.</summary>
public enum AnimationType { Gear }
