// Namespaces that many of the app's files use without importing them (the maker's shared libraries, CommunityToolkit.Mvvm),
// and the partial qualifications the files write (`Shared.Core.…`, `Dispatch.DispatchManager`, `NavigationManager.ShellNavigator`,
// `EventLogger.EventManager`, `Singleton.AppData`), which name namespaces that a using directive does not bring into scope.
global using CommunityToolkit.Mvvm.ComponentModel;
global using CommunityToolkit.Mvvm.Input;
global using System.Collections.ObjectModel;
global using TelmeNia.Shared.Core;
global using TelmeNia.Shared.Core.Dispatch;
global using TelmeNia.Shared.Core.Documentation;
global using TelmeNia.Shared.Core.Enums;
global using TelmeNia.Shared.Core.EventLogger;
global using TelmeNia.Shared.Core.Licensing;
global using TelmeNia.Shared.Core.Licensing.Enums;
global using TelmeNia.Shared.Core.Licensing.Interfaces;
global using TelmeNia.Shared.Core.Localization;
global using TelmeNia.Shared.Core.NavigationManager;
global using TelmeNia.Shared.Core.Theme;
global using TelmeNia.Shared.Core.Utilities;
global using TelmeNia.Maui;
global using PrintCostCalculator3d.Models.EventLogger;
global using Shared = TelmeNia.Shared;
global using Dispatch = TelmeNia.Shared.Core.Dispatch;
global using NavigationManager = TelmeNia.Shared.Core.NavigationManager;
global using EventLogger = PrintCostCalculator3d.Models.EventLogger;
global using Singleton = PrintCostCalculator3d.Models.Singleton;
