#if WINDOWS
using Microsoft.UI.Xaml;
#endif
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Interfaces;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class SelectWorkstepModalPageViewModel : AppViewModel, IQueryAttributable
{
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("filter-worksteps", out object? value))
        {
            if (value is Models.Filtering.Custom.FilterWorkstep workstepFilter)
            {
                Filter = workstepFilter;
                OnPropertyChanged(nameof(Filter));
            }
        }
    }
}
