/*
 * Expansion state: Collapsed, PartiallyExpanded or Expanded, in that declared order.
 */
namespace XmlStudio.Enums {
    public enum ExpandState { Collapsed, PartiallyExpanded, Expanded }
}
