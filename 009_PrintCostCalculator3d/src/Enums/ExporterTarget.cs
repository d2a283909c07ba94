/*
 * Names the two export targets, a single item or a list, valued 0 and 1.
 */
using System;
using System.Collections.Generic;

namespace PrintCostCalculator3d.Enums;

public enum ExporterTarget
{
    Single,
    List
}
