/*
 * Checks the cost calculation against hand-worked numbers. Example builds one job: 50 g of
 * material at 25 per kg, 2 h on a 150 W printer whose yearly machine rate is 1280 / 2 years / 1000
 * hours = 0.64, plus tax, margin and handling-fee rates. Each test changes part of that job, calls
 * CalculateCosts and reads the chart item lists, which must add up to TotalCosts. The expected
 * values trace material, machine and energy costs through the fail rate, then margin and tax on
 * top.
 */
namespace Domain.Tests;

public class CostCalculationTests
{
    const int Precision = 9;

    /// <summary>One PLA job: 50 g, 2 h, 150 W printer at 0.64 €/h, 25 € per kg, 5 % fail rate, energy on,
    /// handling fee 2, margin 50 %, tax 19 %.</summary>
    internal static Calculation3dEnhanced Example(bool applyTax = true)
    {
        // Density is set, but this job's material cost comes from weight, not volume.
        Material3d pla = new() { Id = Guid.NewGuid(), Name = "PLA", UnitPrice = 25, PackageSize = 1, Unit = Unit.Kilogram, MaterialFamily = Material3dFamily.FDM, Density = 1.24 };
        Printer3d printer = new()
        {
            Id = Guid.NewGuid(), Model = "MK4", Manufacturer = new() { Name = "Prusa" }, PowerConsumption = 150, MaterialType = Material3dFamily.FDM,
            HourlyMachineRate = new() { ReplacementCosts = 1280, UsefulLifeYears = 2, MachineHours = 1000, PerYear = true },
        };
        return new()
        {
            Id = Guid.NewGuid(),
            Name = "Example",
            FailRate = 5,
            ApplyEnergyCost = true,
            PowerLevel = 75,
            EnergyCostsPerkWh = 0.30,
            PrintInfos = [new() { Id = Guid.NewGuid(), FileUsage = new() { File = new() { Name = "part.gcode", Weight = new(50, Unit.Gram), PrintTime = 2 }, Quantity = 1 }, Printer = printer, Materials = [new() { Material = pla, PercentageValue = 1 }] }],
            Rates =
            [
                new() { Attribute = "Tax", Type = CalculationAttributeType.AdditionRate, Value = 19, IsPercentageValue = true, SkipForCalculation = !applyTax },
                new() { Attribute = nameof(Calculation3dEnhanced.Margin), Type = CalculationAttributeType.RevenueMargin, Value = 50, IsPercentageValue = true },
                new() { Attribute = nameof(Calculation3dEnhanced.HandlingFee), Type = CalculationAttributeType.AdditionFlat, Value = 2 },
            ],
        };
    }

    /// <summary>
    /// Adds up every item with the given name, so the result is 0 when none matches.
    /// </summary>
    static double Cost(List<TelmeNia.Print3d.Core.Utilities.Calculation3dChartItem> items, string name) => items.Where(i => i.Name == name).Sum(i => i.Value);

    [Fact]
    public void CalculateCosts_WorkedExample_GivesEachComponentAndPartsSumToTotal()
    {
        Calculation3dEnhanced calc = Example();
        calc.CalculateCosts();

        Assert.True(calc.IsCalculated);
        Assert.Equal(1.3125, Cost(calc.GetMaterialCosts(), "PLA"), Precision);            // 50 g × 0.025 × 1.05
        Assert.Equal(1.344, Cost(calc.GetMachineCosts(), "Prusa MK4"), Precision);         // 2 h × 0.64 × 1.05
        Assert.Equal(0.070875, Cost(calc.GetMachineCosts(), "energy"), Precision);         // 0.15 kW × 75 % × 2 h × 0.30 × 1.05
        List<TelmeNia.Print3d.Core.Utilities.Calculation3dChartItem> rates = calc.GetRatesCosts();
        // The flat fee is added once for the single file; the margin is 50 % of material, machine,
        // energy and fee: 4.727375 × 0.5 = 2.3636875.
        Assert.Equal(2, Cost(rates, "handlingfee"), Precision);
        Assert.Equal(2.3636875, rates.Single(r => r.AttributeType == CalculationAttributeType.Percentage_Margin).Value, Precision);
        // Tax is 19 % of costs plus margin: (4.727375 + 2.3636875) × 0.19 = 1.347301875, which
        // gives the 8.438364375 total.
        Assert.Equal(1.347301875, rates.Single(r => r.AttributeType == CalculationAttributeType.Percentage_Tax).Value, Precision);
        Assert.Equal(8.438364375, calc.TotalCosts, Precision);
        Assert.Equal(calc.TotalCosts, calc.GetAllCosts().Sum(i => i.Value), Precision);
        // GetCosts holds the rate items that the material and machine lists lack, so the three
        // lists together also make the total.
        Assert.Equal(calc.TotalCosts, calc.GetCosts().Concat(calc.GetMaterialCosts()).Concat(calc.GetMachineCosts()).Sum(i => i.Value), Precision);
        Assert.Contains(calc.GetCosts(), i => i.Name == "margin");
        // Print time and quantity come from the single 2 h file.
        Assert.Equal((2.0, 1), (calc.TotalPrintTime, calc.TotalQuantity));
        // One printer and one material are in use, so each available list has one entry.
        Assert.Single(calc.AvailablePrinters);
        Assert.Single(calc.AvailableMaterials);

        // The lists hand out copies: renaming one (as the app's translator does) leaves the calculation's items alone.
        calc.GetCosts().ForEach(i => i.Name = "x");
        Assert.Contains(calc.GetCosts(), i => i.Name == "tax");
    }

    [Theory]
    [InlineData(0)]
    [InlineData(10)]
    public void CalculateCosts_FailRateRaisesMaterialMachineAndEnergy(double failRate)
    {
        Calculation3dEnhanced calc = Example(applyTax: false);
        // Only the skipped tax rate is left, so the total is just material, machine and energy
        // scaled by the fail rate: 2.5975 × 1.10 = 2.85725 for 10 %.
        calc.Rates.RemoveAll(r => r.Type != CalculationAttributeType.AdditionRate);
        calc.FailRate = failRate;
        calc.CalculateCosts();
        double expected = (1.25 + 1.28 + 0.0675) * (1 + failRate / 100);   // material, machine, energy without fail rate
        Assert.Equal(expected, calc.TotalCosts, Precision);
        Assert.Equal(expected, calc.GetMaterialCosts().Concat(calc.GetMachineCosts()).Sum(i => i.Value), Precision);
    }

    [Fact]
    public void CalculateCosts_TaxIsSkippedOrAppliedOnCostsAndMargin()
    {
        Calculation3dEnhanced skipped = Example(applyTax: false);
        skipped.CalculateCosts();
        Assert.DoesNotContain(skipped.GetAllCosts(), i => i.AttributeType == CalculationAttributeType.Percentage_Tax);
        // Without tax, the total is the 4.727375 base plus its 50 % margin.
        Assert.Equal(4.727375 + 2.3636875, skipped.TotalCosts, Precision);

        Calculation3dEnhanced applied = Example();
        applied.CalculateCosts();
        // With tax, the whole total scales by 1.19.
        Assert.Equal(skipped.TotalCosts * 1.19, applied.TotalCosts, Precision);
    }

    [Fact]
    public void CalculateCosts_MarginLeavesOutExcludedPartsOnlyWithEnhancedSettings()
    {
        static double Margin(Calculation3dEnhanced c) { c.CalculateCosts(); return c.GetRatesCosts().Single(r => r.Name == "margin").Value; }
        Calculation3dEnhanced calc = Example();
        calc.ExcludeMaterialCostsFromMarginCalculation = calc.ExcludeHandlingFeeFromMarginCalculation = true;
        Assert.Equal(4.727375 * 0.5, Margin(calc), Precision);                     // flags alone change nothing

        calc.ApplyEnhancedMarginSettings = true;
        // With the enhanced settings, the excluded material (1.3125) and fee (2) leave the margin
        // base: 1.414875 × 0.5.
        Assert.Equal((4.727375 - 1.3125 - 2) * 0.5, Margin(calc), Precision);
        calc.ExcludePrinterCostsFromMarginCalculation = true;                     // machine and energy
        Assert.Equal((4.727375 - 1.3125 - 2 - 1.344 - 0.070875) * 0.5, Margin(calc), Precision);
        // Whatever the margin, the item lists still add up to the total.
        Assert.Equal(calc.TotalCosts, calc.GetAllCosts().Sum(i => i.Value), Precision);
    }

    [Fact]
    public void CalculateCosts_HandlingFeeIsPerFileOrOnce()
    {
        Calculation3dEnhanced calc = Example();
        Print3dInfo job = calc.PrintInfos[0];
        // The second file has quantity 3 but no weight or time; it raises the total quantity to 4
        // and adds a second per-file handling fee.
        calc.PrintInfos = [job, new() { Id = Guid.NewGuid(), FileUsage = new() { File = new() { Name = "b.gcode" }, Quantity = 3 }, Printer = job.Printer }];
        calc.CalculateCosts();
        Assert.Equal(4, Cost(calc.GetRatesCosts(), "handlingfee"), Precision);
        Assert.Equal(4, calc.TotalQuantity);

        // With this switched off, the fee is charged once for the whole calculation.
        calc.ApplyHandlingFeePerFile = false;
        calc.CalculateCosts();
        Assert.Equal(2, Cost(calc.GetRatesCosts(), "handlingfee"), Precision);
    }

    [Fact]
    public void CalculateCosts_WorkstepsItemsAndAdditions()
    {
        // Rates and fail rate are cleared, so only worksteps, items and additions add to the base
        // costs.
        Calculation3dEnhanced calc = Example(applyTax: false);
        calc.Rates.Clear();
        calc.FailRate = 0;
        // Quantity 2 with the time multiplied doubles the print time to 4 h and doubles the
        // per-piece items.
        calc.PrintInfos[0].FileUsage!.Quantity = 2;
        calc.PrintInfos[0].FileUsage!.MultiplyPrintTimeWithQuantity = true;
        Item3d magnet = new() { Name = "Magnet", PackagePrice = 11.9, PackageSize = 100, Tax = 19, PriceIncludesTax = true };   // 0.10 net each
        calc.PrintInfos[0].Items = [new() { Item = magnet, Quantity = 4 }];                                                    // 4 per piece × 2 pieces
        calc.AdditionalItems = [new() { Item = new() { Name = "Box", PackagePrice = 5, PackageSize = 10 }, Quantity = 2 }];
        // Sanding is priced by time, 20 × 1.5 h = 30; Packing has no parameter and counts its
        // price of 2 once.
        calc.WorkstepUsages =
        [
            new() { Workstep = new() { Name = "Sanding", Price = 20, CalculationType = CalculationType.Time }, UsageParameter = new() { Value = 1.5, ParameterType = WorkstepUsageParameterType.Time } },
            new() { Workstep = new() { Name = "Packing", Price = 2 } },
        ];
        calc.ApplyProcedureSpecificAdditions = true;
        calc.ProcedureAttributes =
        [
            new() { Family = Material3dFamily.FDM, Level = CalculationLevel.PerPrintJob, PerFile = true, PerPiece = true, Parameters = [new() { Type = ProcedureParameter.ConsumeNozzle, Value = 0.3 }] },
            new() { Family = Material3dFamily.SLA, Level = CalculationLevel.PerPrintJob, Parameters = [new() { Type = ProcedureParameter.ConsumeGloves, Value = 0.6 }] },
        ];
        // Glue targets the filament family, which takes in this FDM job, and is charged by weight;
        // the disabled entry is left out.
        calc.ProcedureAdditions =
        [
            new() { Name = "Glue", Enabled = true, TargetFamily = Material3dFamily.Filament, Parameters = [new() { Type = ProcedureCalculationType.Weight, Price = 20, WearFactor = 250 }] },
            new() { Name = "Off", Enabled = false, TargetFamily = Material3dFamily.FDM, Parameters = [new() { Type = ProcedureCalculationType.Piece, Price = 12, QuantityInPackage = 4, AmountTakenForCalculation = 3 }] },
        ];
        calc.CalculateCosts();

        Assert.Equal(30 + 2, calc.GetWorkstepCosts().Sum(i => i.Value), Precision);
        // Magnets give 4 per piece × 2 pieces × 0.10 net = 0.8, and boxes give 2 × (5 / 10) = 1.
        Assert.Equal(0.8 + 1, calc.GetItemCosts().Sum(i => i.Value), Precision);
        List<TelmeNia.Print3d.Core.Utilities.Calculation3dChartItem> additions = calc.GetCustomAdditionsCosts();
        Assert.Equal(0.6, Cost(additions, "nozzlewearcosts"), Precision);      // per file and per piece
        Assert.Equal(50, Cost(additions, "Glue"), Precision);                   // (20 / 100) × 250
        Assert.Equal(2, additions.Count);                                       // no SLA job, disabled addition left out
        Assert.Equal(4.0, calc.TotalPrintTime);
        Assert.Equal(calc.TotalCosts, calc.GetAllCosts().Sum(i => i.Value), Precision);

        // Turning the switch off drops every custom addition, even configured ones.
        calc.ApplyProcedureSpecificAdditions = false;
        calc.CalculateCosts();
        Assert.Empty(calc.GetCustomAdditionsCosts());
    }

    [Fact]
    public void CalculateCosts_PowderRefreshUsesRefreshingRateAndMaterialPrice()
    {
        Material3d pa12 = new() { Name = "PA12", MaterialFamily = Material3dFamily.SLS, UnitPrice = 100, PackageSize = 10, Unit = Unit.Kilogram, Density = 1,
            ProcedureAttributes = [new() { Family = Material3dFamily.SLS, Attribute = ProcedureAttribute.RecoveringRate, Value = 0.3 }] };
        // The job has no printer; the material price of 100 per 10 kg is 0.01 per g, which both
        // expected values below use.
        Calculation3dEnhanced calc = new()
        {
            FailRate = 0,
            ApplyProcedureSpecificAdditions = true,
            PrintInfos = [new() { FileUsage = new() { File = new() { Name = "s.stl", Volume = 10 }, Quantity = 1 }, Materials = [new() { Material = pa12, PercentageValue = 1 }] }],
            ProcedureAttributes = [new() { Family = Material3dFamily.SLS, Level = CalculationLevel.PerSet, PerFile = true, Parameters = [new() { Type = ProcedureParameter.ConsumeRefreshPowder, Value = 2000 }] }],
        };
        calc.CalculateCosts();
        Assert.Equal(0.1, Cost(calc.GetMaterialCosts(), "PA12"), Precision);                   // 10 cm³ × 1 g/cm³ × 0.01
        Assert.Equal(6, Cost(calc.GetCustomAdditionsCosts(), "minpowderneeded"), Precision);  // 2000 g × 0.3 × 0.01
    }

    [Fact]
    public void RemoveItemFromCalculation_RemovesTheEntryAndNeedsRecalculation()
    {
        Calculation3dEnhanced calc = Example();
        WorkstepUsage step = new() { Id = Guid.NewGuid(), Workstep = new() { Name = "Sanding", Price = 5 } };
        calc.WorkstepUsages = [step];
        calc.CalculateCosts();
        double before = calc.TotalCosts;

        // Removal matches by Id, so a new object with the same Id finds the entry; it also marks
        // the calculation as needing CalculateCosts again.
        calc.RemoveItemFromCalculation(new WorkstepUsage { Id = step.Id });     // another copy of the same entry
        Assert.False(calc.IsCalculated);
        Assert.Empty(calc.WorkstepUsages);
        calc.CalculateCosts();
        Assert.True(calc.TotalCosts < before);
    }

    [Fact]
    public void HourlyMachineRate_PerMonthAndPerYear()
    {
        HourlyMachineRate rate = new() { ReplacementCosts = 1000, UsefulLifeYears = 4, InterestRate = 3, MaintenanceCosts = 10, MachineHours = 50 };
        // In monthly mode 1000 / 4 years = 250 a year, maintenance of 10 a month counts as 120,
        // and 50 hours a month become 600 a year.
        Assert.Equal((250 + 15 + 120) / 600.0, rate.CalcMachineHourRate, Precision);        // monthly costs and hours × 12
        rate.PerYear = true;
        rate.EnergyCostsVariable = 5;
        // Per year, the maintenance of 10 and the energy of 5 are taken once, giving 15, and 50 is
        // the yearly hours.
        Assert.Equal((250 + 15 + 15) / 50.0, rate.CalcMachineHourRate, Precision);
        rate.MachineHours = 0;
        // Zero machine hours give a rate of 0 instead of a division by zero.
        Assert.Equal(0, rate.CalcMachineHourRate);
    }

    [Fact]
    public void Json_RoundTripsTheGraphWithBothSerializers()
    {
        Calculation3dEnhanced calc = Example();
        calc.CalculateCosts();
        string stj = System.Text.Json.JsonSerializer.Serialize(calc), newtonsoft = Newtonsoft.Json.JsonConvert.SerializeObject(calc);
        Assert.DoesNotContain(nameof(Entity3d.ChildrenJson), stj + newtonsoft);
        foreach (Calculation3dEnhanced copy in new[] { System.Text.Json.JsonSerializer.Deserialize<Calculation3dEnhanced>(stj)!, Newtonsoft.Json.JsonConvert.DeserializeObject<Calculation3dEnhanced>(newtonsoft)! })
        {
            Assert.Equal(calc, copy);                                                   // same Id
            Assert.Equal(calc.HashCode, copy.HashCode);
            // Printers read back are equal to the originals, so the intersection finds all of
            // them.
            Assert.Equal(calc.AvailablePrinters, copy.AvailablePrinters.Intersect(calc.AvailablePrinters));
            // A recalculated copy gives the same total, so every input the calculation uses
            // survives the round trip.
            copy.CalculateCosts();
            Assert.Equal(calc.TotalCosts, copy.TotalCosts, Precision);
        }
        // A second copy, first with a new Id and then with a changed fail rate, shows what the
        // hash covers.
        Calculation3dEnhanced other = System.Text.Json.JsonSerializer.Deserialize<Calculation3dEnhanced>(stj)!;
        other.Id = Guid.NewGuid();
        Assert.Equal(calc.HashCode, other.HashCode);                                     // the hash ignores the Id
        other.FailRate = 6;
        Assert.NotEqual(calc.HashCode, other.HashCode);
    }
}
