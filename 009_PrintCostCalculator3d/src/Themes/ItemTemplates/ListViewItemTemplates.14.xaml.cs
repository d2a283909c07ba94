using TelmeNia.API.Ollama.Event;
using TelmeNia.API.Ollama.Interfaces;
using TelmeNia.API.OpenAI.Interfaces;
using TelmeNia.Core.Utilities;
using TelmeNia.Core.Utilities.XAML;
using TelmeNia.Print3d.Events;
using TelmeNia.Print3d.Interfaces;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Print3d.Web.Event;
using TelmeNia.Print3d.Web.Interfaces;
using PrintCostCalculator3d.Controls.MessageContent;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
    }
}
