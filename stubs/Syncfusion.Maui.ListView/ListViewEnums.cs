// Stand-in for the vendor's Syncfusion.Maui.ListView enums.
namespace Syncfusion.Maui.ListView;

public enum AutoFitMode { None, Height, DynamicHeight }
public enum ItemType { Header, Footer, GroupHeader, Item, LoadMore }
public enum LoadMoreOption { None, Manual, Auto, AutoOnScroll, StartItem, Both }
public enum LoadMorePosition { Start, End }
public enum SelectionMode { None, Single, SingleDeselect, Multiple }
public enum SwipeDirection { Left, Right }
public enum TouchGesture { Tap, DoubleTap, LongPress }
