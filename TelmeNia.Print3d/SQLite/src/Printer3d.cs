/*
 * Describes a printer, the cost of one of its machine hours and its maintenance record. The
 * properties marked Ignore (the manufacturer, the rate and the two lists) are not columns of their
 * own; through the base class they travel as JSON text in ChildrenJson. Name is derived from
 * Manufacturer and Model, so both raise its change notification. Every cost input of
 * HourlyMachineRate does the same for CalcMachineHourRate, so a bound view refreshes the rate when
 * any input changes.
 */
namespace TelmeNia.Print3d.SQLite;

/// <summary>A printer with its power draw, machine-hour rate and maintenance record.</summary>
[Table("Printers")]
public partial class Printer3d : Entity3d, IDeletable
{
    [ObservableProperty] public partial Printer3dType Type { get; set; }
    [ObservableProperty] public partial Material3dFamily MaterialType { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(Name))] public partial string Model { get; set; } = string.Empty;
    /// <summary>
    /// Name reads Manufacturer's Name, but a later change to that manufacturer's own Name raises
    /// nothing here; only replacing the reference does.
    /// </summary>
    [ObservableProperty, Ignore, NotifyPropertyChangedFor(nameof(Name))] public partial Manufacturer? Manufacturer { get; set; }
    [ObservableProperty, Ignore] public partial HourlyMachineRate? HourlyMachineRate { get; set; }
    /// <summary>Power draw in watts.</summary>
    [ObservableProperty] public partial double PowerConsumption { get; set; }
    [ObservableProperty] public partial double Price { get; set; }
    [ObservableProperty] public partial double Width { get; set; }
    [ObservableProperty] public partial double Height { get; set; }
    [ObservableProperty] public partial double Depth { get; set; }
    /// <summary>
    /// Neither list carries ChildTable, so both are written into the printer's ChildrenJson rather
    /// than loaded from a table by parent id.
    /// </summary>
    [ObservableProperty, Ignore] public partial List<Printer3dAttribute> Attributes { get; set; } = [];
    [ObservableProperty] public partial byte[] Image { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<Maintenance3d> Maintenances { get; set; } = [];
    [ObservableProperty] public partial bool IsDeleted { get; set; }

    /// <summary>Manufacturer and model, e.g. "Prusa MK4".</summary>
    public string Name => $"{Manufacturer?.Name} {Model}".Trim();
}

/// <summary>A named value of a printer.</summary>
public partial class Printer3dAttribute : ObservableObject
{
    [ObservableProperty] public partial string Attribute { get; set; } = string.Empty;
    [ObservableProperty] public partial double Value { get; set; }
}

/// <summary>
/// The cost of one machine hour of a printer: yearly depreciation and interest plus the running
/// costs, divided by the machine hours. Running costs and hours are per year, or per month when
/// <see cref="PerYear"/> is off.
/// </summary>
[Table("HourlyMachineRates")]
public partial class HourlyMachineRate : Entity3d, IDeletable
{
    [ObservableProperty] public partial Guid PrinterId { get; set; }
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial double ReplacementCosts { get; set; }
    /// <summary>Yearly interest rate in percent.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial double InterestRate { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial double MachineHours { get; set; }
    /// <summary>
    /// Off means that MachineHours and the running costs are monthly figures, which the getter
    /// scales by 12 to a year.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial bool PerYear { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial int UsefulLifeYears { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial double MaintenanceCosts { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial double MaintenanceCostsVariable { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial double LocationCosts { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial double EnergyCosts { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial double EnergyCostsVariable { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial double AdditionalCosts { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CalcMachineHourRate))] public partial double AdditionalCostsVariable { get; set; }
    /// <summary>
    /// IsDeleted is not tied to the rate, so flagging a rate as deleted leaves CalcMachineHourRate
    /// unchanged.
    /// </summary>
    [ObservableProperty] public partial bool IsDeleted { get; set; }

    /// <summary>The machine-hour rate; 0 without machine hours.</summary>
    public double CalcMachineHourRate
    {
        get
        {
            // This guard avoids a division by zero or by a negative number of hours.
            if (MachineHours <= 0) return 0;
            int months = PerYear ? 1 : 12;
            // Without a useful life the depreciation counts as 0 instead of dividing by zero. Both
            // capital terms are rounded to two decimals before they are summed.
            double depreciation = UsefulLifeYears > 0 ? Math.Round(ReplacementCosts / UsefulLifeYears, 2) : 0;
            // This is the yearly interest on half the replacement cost. For example, 1200 at 5 %
            // gives 1200 / 2 / 100 × 5 = 30.
            double interest = Math.Round(ReplacementCosts / 2 / 100 * InterestRate, 2);
            double running = MaintenanceCosts + LocationCosts + EnergyCosts + AdditionalCosts + MaintenanceCostsVariable + EnergyCostsVariable + AdditionalCostsVariable;
            // Example: a replacement cost of 1200 over 4 years gives a depreciation of 300, and
            // the interest is 30. With PerYear off, running costs of 20 a month and 100 hours a
            // month, the rate is (300 + 30 + 20 × 12) / (100 × 12) = 570 / 1200 = 0.475.
            return (depreciation + interest + running * months) / (MachineHours * months);
        }
    }
}

/// <summary>A maintenance or repair of a printer.</summary>
[Table("Maintenances")]
public partial class Maintenance3d : Entity3d, IDeletable
{
    /// <summary>
    /// Maintenances are also stored inside the printer's JSON, so this id is not what connects them
    /// to the printer there.
    /// </summary>
    [ObservableProperty] public partial Guid PrinterId { get; set; }
    [ObservableProperty] public partial string Description { get; set; } = string.Empty;
    [ObservableProperty] public partial DateTime Date { get; set; }
    /// <summary>Duration in hours.</summary>
    [ObservableProperty] public partial double Duration { get; set; }
    [ObservableProperty] public partial double Costs { get; set; }
    [ObservableProperty] public partial bool IsDeleted { get; set; }
}
