// Throwaway declaration so the build reaches method bodies; the owner replaces it with the real class and deletes this file.
using System;
namespace pelroNix {
public class ReportRangeExpansion { public string Type; public int Index; public string Dimension; public int ExpandLevels; public int CurrentLevel; public int MaxLevels; }
}
