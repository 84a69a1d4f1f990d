/*
 * Holds the description of one activity entity type: its names, type code, icon, custom flag, and
 * a lowercase display/value string pair.
 */
namespace TelriNia.Crm.UtilityTool.LastActivityDataUpdate
{
  public class ActivityMetadata
  {
    public string LogicalName { get; set; }
    public string DisplayName { get; set; }
    public int TypeCode { get; set; }
    public string IconUrl { get; set; }
    public bool IsCustomEntity { get; set; }
    public string display { get; set; }
    public string value { get; set; }
  }
}
