// Usage: dotnet run --project examples/Print3dDomain [database file] [G-code file]
using TelmeNia.Parser.Gcode;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;

// Without arguments the database is a file in the temporary folder, print3d-example.db3.
string dbPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "print3d-example.db3");
// This file has a 15 g weight and 1.5 print time. It is used unless a G-code file is passed as the
// second argument.
File3d file = new() { Id = Guid.NewGuid(), Name = "benchy.gcode", Weight = new(15, Unit.Gram), PrintTime = 1.5 };
if (args.Length > 1)
{
    Gcode gcode = await GcodeParser.Instance.FromGcodeAsync(new Gcode(args[1]), null, CancellationToken.None, true, null);
    Console.WriteLine($"{gcode.FileName}: {gcode.SlicerName ?? "unknown slicer"}, {gcode.PrintTime:N2} h, {gcode.ExtrudedFilamentVolume:N2} cm³");
    // The parsed file replaces the fixed one and carries the G-code's name, extruded volume and
    // print time, but no weight.
    file = new() { Id = Guid.NewGuid(), Name = gcode.FileName, Volume = gcode.ExtrudedFilamentVolume, PrintTime = gcode.PrintTime };
}

// PLA is priced at 25 per 1-kilogram package.
Material3d pla = new() { Id = Guid.NewGuid(), Name = "PLA black", UnitPrice = 25, PackageSize = 1, Unit = Unit.Kilogram, Density = 1.24 };
Printer3d printer = new()
{
    Id = Guid.NewGuid(), Model = "MK4", Manufacturer = new() { Name = "Prusa" }, PowerConsumption = 150,
    HourlyMachineRate = new() { ReplacementCosts = 1000, UsefulLifeYears = 4, InterestRate = 3, MaintenanceCosts = 10, MachineHours = 50 },
};
// Two pieces are made, and MultiplyPrintTimeWithQuantity is set. Sanding is charged by time (0.25)
// at a price of 20. Tax and margin use the class defaults as percentages, and a flat handling fee
// of 2 is added.
Calculation3dEnhanced calculation = new()
{
    Id = Guid.NewGuid(),
    Name = "Example",
    ApplyEnergyCost = true,
    PrintInfos = [new() { Id = Guid.NewGuid(), FileUsage = new() { File = file, Quantity = 2, MultiplyPrintTimeWithQuantity = true }, Printer = printer, Materials = [new() { Material = pla, PercentageValue = 1 }] }],
    WorkstepUsages = [new() { Workstep = new() { Name = "Sanding", Price = 20, CalculationType = CalculationType.Time }, UsageParameter = new() { Value = 0.25, ParameterType = WorkstepUsageParameterType.Time } }],
    Rates =
    [
        new() { Attribute = "Tax", Type = CalculationAttributeType.AdditionRate, Value = Calculation3d.DefaultTaxRate, IsPercentageValue = true },
        new() { Attribute = nameof(Calculation3dEnhanced.Margin), Type = CalculationAttributeType.RevenueMargin, Value = Calculation3d.DefaultMargin, IsPercentageValue = true },
        new() { Attribute = nameof(Calculation3dEnhanced.HandlingFee), Type = CalculationAttributeType.AdditionFlat, Value = 2 },
    ],
};
// Runs before GetAllCosts and the totals are read, since those print its results.
calculation.CalculateCosts();
foreach (var item in calculation.GetAllCosts())
    Console.WriteLine($"{item.AttributeType,-18} {item.Name,-14} {item.Value,10:N4}");
Console.WriteLine($"Total {calculation.TotalCosts:N2} for {calculation.TotalQuantity} pieces, {calculation.TotalPrintTime:N2} h");

// Every Id above is a fresh Guid, so each run stores a new calculation with its printer, material
// and file. The count printed next reads back all calculations stored in the file.
DatabaseHandler database = new(dbPath);
await database.SetEnhancedCalculationWithChildrenAsync(calculation);
Console.WriteLine($"{(await database.GetEnhancedCalculationsWithChildrenAsync()).Count} calculation(s) stored in {dbPath}");
