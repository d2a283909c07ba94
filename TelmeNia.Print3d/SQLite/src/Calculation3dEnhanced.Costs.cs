namespace TelmeNia.Print3d.SQLite;

public partial class Calculation3dEnhanced
{
    #region Fields
    /// <summary>Fresh powder share of a powder material that has no recovering rate stored (the material page's default).</summary>
    const double DefaultRefreshingRate = 0.3;
    List<Calculation3dChartItem> costs = [];
    #endregion

    #region Calculation
    /// <summary>
    /// Works out the costs of all print jobs. Per job: material (amount × price per unit), machine
    /// (hours × machine-hour rate) and energy (kW × power level × hours × price), each raised by the
    /// fail rate; procedure-specific and custom additions. Per calculation: worksteps (price × value),
    /// items (net package price per unit × quantity), then the flat fee (per file if
    /// <see cref="Calculation3d.ApplyHandlingFeePerFile"/>), the margin on the sum (less the excluded
    /// parts when <see cref="Calculation3d.ApplyEnhancedMarginSettings"/>) and the tax on sum and margin.
    /// Rates with <see cref="CalculationAttribute.SkipForCalculation"/> are left out.
    /// </summary>
    public void CalculateCosts()
    {
        List<Calculation3dChartItem> items = [];
        void Add(string name, double value, CalculationAttributeType type, string? file = null) =>
            items.Add(new() { Name = name, Value = value, AttributeType = type, FileName = file, AttributeItem = type.ToString().ToLowerInvariant() });

        double fail = 1 + FailRate / 100;
        foreach (Print3dInfo job in PrintInfos)
        {
            File3d? file = job.FileUsage?.File;
            int quantity = job.FileUsage?.Quantity ?? 1;
            double hours = (file?.PrintTime ?? 0) * (job.FileUsage?.MultiplyPrintTimeWithQuantity == true ? quantity : 1);
            foreach (Material3dUsage usage in job.Materials.Where(u => u.Material is not null))
                Add(usage.Material!.Name, MaterialAmount(file, usage.Material) * usage.PercentageValue * PricePerUnit(usage.Material) * quantity * fail, CalculationAttributeType.Material, file?.Name);
            if (job.Printer is Printer3d printer)
            {
                Add(printer.Name, hours * (printer.HourlyMachineRate?.CalcMachineHourRate ?? 0) * fail, CalculationAttributeType.Machine, file?.Name);
                if (ApplyEnergyCost)
                    Add("energy", printer.PowerConsumption / 1000 * PowerLevel / 100 * hours * EnergyCostsPerkWh * fail, CalculationAttributeType.Energy, file?.Name);
            }
            foreach (Item3dUsage usage in job.Items)
                Add(usage.Item?.Name ?? string.Empty, usage.TotalCosts * quantity, CalculationAttributeType.AdditionalItem, file?.Name);
            if (!ApplyProcedureSpecificAdditions) continue;
            foreach (CalculationProcedureAttribute attribute in ProcedureAttributes.Where(a => a.PerFile && Matches(job, a.Family)))
                foreach (CalculationProcedureParameter parameter in attribute.Parameters)
                    Add(ProcedureKey(parameter.Type), ProcedureCost(attribute, parameter, [job]) * (attribute.PerPiece ? quantity : 1), CalculationAttributeType.ProcedureSpecific, file?.Name);
            foreach (ProcedureAddition addition in ProcedureAdditions.Where(a => a.Enabled && a.Target == ProcedureAdditionTarget.AdditionalCost && Matches(job, a.TargetFamily)))
                Add(addition.Name, addition.Parameters.Sum(p => p.CalculatedPrice), CalculationAttributeType.CustomAddition, file?.Name);
        }
        if (ApplyProcedureSpecificAdditions)
        {
            // Attributes not charged per file are charged once for all matching jobs.
            foreach (CalculationProcedureAttribute attribute in ProcedureAttributes.Where(a => !a.PerFile))
            {
                List<Print3dInfo> jobs = [.. PrintInfos.Where(j => Matches(j, attribute.Family))];
                if (jobs.Count == 0) continue;
                foreach (CalculationProcedureParameter parameter in attribute.Parameters)
                    Add(ProcedureKey(parameter.Type), ProcedureCost(attribute, parameter, jobs) * (attribute.PerPiece ? jobs.Sum(j => j.FileUsage?.Quantity ?? 1) : 1), CalculationAttributeType.ProcedureSpecific);
            }
        }
        foreach (WorkstepUsage usage in WorkstepUsages)
            Add(usage.Workstep?.Name ?? string.Empty, usage.TotalCosts, CalculationAttributeType.Workstep);
        foreach (Item3dUsage usage in AdditionalItems)
            Add(usage.Item?.Name ?? string.Empty, usage.TotalCosts, CalculationAttributeType.AdditionalItem);

        List<CalculationAttribute> rates = [.. Rates.Where(r => !r.SkipForCalculation)];
        foreach (CalculationAttribute rate in rates.Where(r => r.Type == CalculationAttributeType.AdditionFlat))
            Add(rate.Attribute.ToLowerInvariant(), rate.Value * (ApplyHandlingFeePerFile ? PrintInfos.Count : 1), CalculationAttributeType.HandlingFee);

        double sum = items.Sum(i => i.Value);
        double marginBase = sum - (ApplyEnhancedMarginSettings ? items.Where(i => IsExcludedFromMargin(i.AttributeType)).Sum(i => i.Value) : 0);
        foreach (CalculationAttribute rate in rates.Where(r => r.Type == CalculationAttributeType.RevenueMargin))
            Add(rate.Attribute.ToLowerInvariant(), rate.IsPercentageValue ? marginBase * rate.Value / 100 : rate.Value, CalculationAttributeType.Percentage_Margin);

        double net = items.Sum(i => i.Value);
        foreach (CalculationAttribute rate in rates.Where(r => r.Type == CalculationAttributeType.AdditionRate))
            Add(rate.Attribute.ToLowerInvariant(), rate.IsPercentageValue ? net * rate.Value / 100 : rate.Value, CalculationAttributeType.Percentage_Tax);

        costs = items;
        TotalCosts = items.Sum(i => i.Value);
        TotalPrintTime = PrintInfos.Sum(p => (p.FileUsage?.File?.PrintTime ?? 0) * (p.FileUsage?.MultiplyPrintTimeWithQuantity == true ? p.FileUsage.Quantity : 1));
        TotalQuantity = PrintInfos.Sum(p => p.FileUsage?.Quantity ?? 1);
        IsCalculated = true;
        OnPropertyChanged(nameof(AvailablePrinters));
        OnPropertyChanged(nameof(AvailableMaterials));
    }

    public Task CalculateCostsAsync() => Task.Run(CalculateCosts);

    bool IsExcludedFromMargin(CalculationAttributeType type) => type switch
    {
        CalculationAttributeType.Workstep => ExcludeWorkstepsFromMarginCalculation,
        CalculationAttributeType.HandlingFee => ExcludeHandlingFeeFromMarginCalculation,
        CalculationAttributeType.Material => ExcludeMaterialCostsFromMarginCalculation,
        CalculationAttributeType.Machine or CalculationAttributeType.Energy => ExcludePrinterCostsFromMarginCalculation,
        _ => false,
    };

    /// <summary>A job is of a family when its printer or one of its materials is.</summary>
    static bool Matches(Print3dInfo job, Material3dFamily family) => job.Printer?.MaterialType == family || job.Materials.Any(m => m.Material?.MaterialFamily == family);

    /// <summary>
    /// The cost of one parameter: its value for <see cref="CalculationLevel.PerPrintJob"/>; for
    /// <see cref="CalculationLevel.PerSet"/> the fresh powder to add (powder in the build area × the
    /// material's refreshing rate) at the price of the jobs' powder material.
    /// </summary>
    static double ProcedureCost(CalculationProcedureAttribute attribute, CalculationProcedureParameter parameter, List<Print3dInfo> jobs)
    {
        if (attribute.Level == CalculationLevel.PerPrintJob) return parameter.Value;
        Material3d? powder = jobs.SelectMany(j => j.Materials).Select(m => m.Material).FirstOrDefault(m => m?.MaterialFamily == attribute.Family);
        if (powder is null) return 0;
        double rate = powder.ProcedureAttributes.FirstOrDefault(a => a.Attribute == ProcedureAttribute.RecoveringRate)?.Value ?? DefaultRefreshingRate;
        return parameter.Value * rate * PricePerUnit(powder);
    }

    static string ProcedureKey(ProcedureParameter type) => type switch
    {
        ProcedureParameter.ConsumeNozzle => "nozzlewearcosts",
        ProcedureParameter.ConsumeFilmOrSheet => "printsheetwearcosts",
        ProcedureParameter.ConsumeGloves => "glovecosts",
        ProcedureParameter.ConsumeResinWashing => "washingcosts",
        ProcedureParameter.ConsumeFilter => "filtercosts",
        ProcedureParameter.ConsumeRefreshPowder => "minpowderneeded",
        _ => type.ToString(),
    };

    /// <summary>The price of one gram (or millilitre) of a material: package price / (package size × unit factor).</summary>
    static double PricePerUnit(Material3d material)
    {
        double size = material.PackageSize * UnitFactor.GetUnitFactor(material.Unit);
        return size > 0 ? material.UnitPrice / size : 0;
    }

    /// <summary>
    /// The amount of material a file takes, in the material's base unit: grams from the file's weight
    /// (or volume × density), millilitres (cm³) for materials sold by volume. Resin without a density
    /// uses its litre-to-kilogram factor.
    /// </summary>
    static double MaterialAmount(File3d? file, Material3d material)
    {
        if (file is null) return 0;
        double density = material.Density > 0 ? material.Density : material.FactorLToKg;
        double grams = file.Weight is { Weight: > 0 } weight ? weight.Weight * UnitFactor.GetUnitFactor(weight.Unit) : file.Volume * density;
        if (material.Unit is not (Unit.Milliliter or Unit.Liter)) return grams;
        return file.Volume > 0 ? file.Volume : density > 0 ? grams / density : 0;
    }
    #endregion

    #region Cost lists
    /// <summary>The general items: everything but material, machine and energy (worksteps, items, additions, fee, margin, tax).</summary>
    public List<Calculation3dChartItem> GetCosts() => Select(t => t is not (CalculationAttributeType.Material or CalculationAttributeType.Machine or CalculationAttributeType.Energy));
    /// <summary>All items; their values add up to <see cref="Calculation3d.TotalCosts"/>.</summary>
    public List<Calculation3dChartItem> GetAllCosts() => Select(_ => true);
    public List<Calculation3dChartItem> GetMaterialCosts() => Select(t => t == CalculationAttributeType.Material);
    /// <summary>Machine and energy items.</summary>
    public List<Calculation3dChartItem> GetMachineCosts() => Select(t => t is CalculationAttributeType.Machine or CalculationAttributeType.Energy);
    public List<Calculation3dChartItem> GetWorkstepCosts() => Select(t => t == CalculationAttributeType.Workstep);
    public List<Calculation3dChartItem> GetItemCosts() => Select(t => t == CalculationAttributeType.AdditionalItem);
    /// <summary>Procedure-specific and custom additions.</summary>
    public List<Calculation3dChartItem> GetCustomAdditionsCosts() => Select(t => t is CalculationAttributeType.ProcedureSpecific or CalculationAttributeType.CustomAddition);
    /// <summary>Handling fee, margin and tax.</summary>
    public List<Calculation3dChartItem> GetRatesCosts() => Select(t => t is CalculationAttributeType.HandlingFee or CalculationAttributeType.Percentage_Margin or CalculationAttributeType.Percentage_Tax);

    /// <summary>New copies of the matching items, so a caller may rename them without changing the calculation.</summary>
    List<Calculation3dChartItem> Select(Func<CalculationAttributeType, bool> match) => [.. costs.Where(c => match(c.AttributeType)).Select(c => new Calculation3dChartItem
    {
        Name = c.Name, Value = c.Value, AttributeType = c.AttributeType, FileName = c.FileName, AttributeItem = c.AttributeItem,
    })];
    #endregion
}
