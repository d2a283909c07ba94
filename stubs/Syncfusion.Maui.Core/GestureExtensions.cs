// Stand-in for the control vendor's gesture and keyboard listeners (Syncfusion.Maui.Core.Internals). The platform
// layer delivers touches, taps and keys to a view; here the listeners a view registers are kept, and the Raise*
// methods hand an input to them (called by whatever plays the platform: the host program or a test).
namespace Syncfusion.Maui.Core.Internals;

public enum PointerActions { Pressed, Moved, Released, Cancelled, Entered, Exited }

public enum PointerDeviceType { Touch, Mouse, Stylus }

public enum KeyboardKey { None, Enter, Escape, Tab, Back, Delete, Space, Up, Down, Left, Right }

/// <summary>One touch or pointer input at a point of the view.</summary>
public class PointerEventArgs(PointerActions action, PointerDeviceType deviceType, Point touchPoint) : EventArgs
{
    public PointerActions Action { get; } = action;
    public PointerDeviceType PointerDeviceType { get; } = deviceType;
    public Point TouchPoint { get; } = touchPoint;
}

/// <summary>A tap at a point of the view.</summary>
public class TapEventArgs(Point tapPoint) : EventArgs
{
    public Point TapPoint { get; } = tapPoint;
}

/// <summary>A key pressed or released while the view has focus.</summary>
public class KeyEventArgs(KeyboardKey key, bool isShiftKeyPressed = false) : EventArgs
{
    public KeyboardKey Key { get; } = key;
    public bool IsShiftKeyPressed { get; } = isShiftKeyPressed;
    public bool Handled { get; set; }
}

public interface ITouchListener { void OnTouch(PointerEventArgs e); }

public interface ITapGestureListener { void OnTap(TapEventArgs e); }

public interface IKeyboardListener
{
    void OnKeyDown(KeyEventArgs args);
    void OnKeyUp(KeyEventArgs args);
    void OnPreviewKeyDown(KeyEventArgs args);
}

public static class GestureExtensions
{
    static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IView, List<object>> listeners = new();

    static List<object> Of(IView view) => listeners.GetOrCreateValue(view);

    public static void AddTouchListener(this IView view, ITouchListener listener) => Add(view, listener);
    public static void RemoveTouchListener(this IView view, ITouchListener listener) => Of(view).Remove(listener);
    public static void AddGestureListener(this IView view, ITapGestureListener listener) => Add(view, listener);
    public static void RemoveGestureListener(this IView view, ITapGestureListener listener) => Of(view).Remove(listener);
    public static void AddKeyboardListener(this IView view, IKeyboardListener listener) => Add(view, listener);

    static void Add(IView view, object listener)
    {
        var list = Of(view);
        if (!list.Contains(listener)) list.Add(listener);
    }

    /// <summary>Delivers a touch to the view's touch listeners.</summary>
    public static void RaiseTouch(this IView view, PointerEventArgs e)
    {
        foreach (var l in Of(view).OfType<ITouchListener>().ToList()) l.OnTouch(e);
    }

    /// <summary>Delivers a tap to the view's tap listeners.</summary>
    public static void RaiseTap(this IView view, TapEventArgs e)
    {
        foreach (var l in Of(view).OfType<ITapGestureListener>().ToList()) l.OnTap(e);
    }

    /// <summary>Delivers a key press (preview, then down) or release to the view's keyboard listeners.</summary>
    public static void RaiseKey(this IView view, KeyEventArgs e, bool isKeyDown = true)
    {
        foreach (var l in Of(view).OfType<IKeyboardListener>().ToList())
        {
            if (!isKeyDown) { l.OnKeyUp(e); continue; }
            l.OnPreviewKeyDown(e);
            if (!e.Handled) l.OnKeyDown(e);
        }
    }
}
