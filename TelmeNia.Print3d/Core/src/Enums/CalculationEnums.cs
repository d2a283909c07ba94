namespace TelmeNia.Print3d.Core.Enums;

/// <summary>
/// The kind of a cost item or of a calculation rate. Rates are given as <see cref="AdditionRate"/> (tax),
/// <see cref="RevenueMargin"/> and <see cref="AdditionFlat"/> (handling fee); the calculated items carry
/// <see cref="Percentage_Tax"/>, <see cref="Percentage_Margin"/> and <see cref="HandlingFee"/>.
/// </summary>
public enum CalculationAttributeType
{
    All,
    Machine,
    Material,
    Energy,
    Workstep,
    Margin,
    Tax,
    CustomAddition,
    FixCost,
    ProcedureSpecific,
    Additional,
    AdditionalItem,
    HandlingFee,
    AdditionRate,
    AdditionFlat,
    RevenueMargin,
    Percentage_Tax,
    Percentage_Margin,
}

/// <summary>How a workstep is charged: per piece (<see cref="Price"/>) or per hour (<see cref="Time"/>).</summary>
public enum CalculationType
{
    Price,
    Time,
    /// <summary>Older form of <see cref="Time"/>; the pages no longer offer it.</summary>
    Duration,
}

/// <summary>The type of a workstep.</summary>
public enum WorkstepType
{
    Percentage,
}

/// <summary>What the value of a workstep usage counts.</summary>
public enum WorkstepUsageParameterType
{
    Quantity,
    Time,
}

/// <summary>How the price of a procedure calculation parameter is worked out.</summary>
public enum ProcedureCalculationType
{
    Piece,
    Weight,
}

/// <summary>Where a user-defined procedure addition is added.</summary>
public enum ProcedureAdditionTarget
{
    AdditionalCost,
}

/// <summary>What a procedure-specific value refers to: one print job or one set (build) of a powder printer.</summary>
public enum CalculationLevel
{
    PerPrintJob,
    PerSet,
}

/// <summary>The consumable a procedure-specific parameter stands for.</summary>
public enum ProcedureParameter
{
    ConsumeNozzle,
    ConsumeFilmOrSheet,
    ConsumeGloves,
    ConsumeResinWashing,
    ConsumeFilter,
    ConsumeResinTank,
    ConsumeRefreshPowder,
}

/// <summary>Slots of procedure-specific attributes, and the recovering (refresh) rate of a powder material.</summary>
public enum ProcedureAttribute
{
    AttributeOne,
    AttributeTwo,
    AttributeThree,
    AttributeFour,
    AttributeFive,
    AttributeSix,
    AttributeSeven,
    AttributeEight,
    AttributeNine,
    AttributeTen,
    AttributeEleven,
    RecoveringRate,
}
