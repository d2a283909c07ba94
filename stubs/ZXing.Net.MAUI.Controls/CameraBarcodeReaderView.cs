// Stands in for ZXing.Net.MAUI's camera barcode reader: there is no camera on this machine, so it is a plain view that reads nothing.
namespace ZXing.Net.Maui.Controls;

public class CameraBarcodeReaderView : View;
