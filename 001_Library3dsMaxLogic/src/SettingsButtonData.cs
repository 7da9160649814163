/*
 * Holds the attribute values of one toolbar Item: SettingsEditorService writes each property to
 * the attribute of the same name, and when matching it treats a null or empty property as matching
 * anything.
 */
namespace Library._3dsMax.Logic
{
	public class SettingsButtonData
	{
	    public string TypeId { get; set; }

	    public string Type { get; set; }

	    public string Width { get; set; }

	    public string Height { get; set; }

	    public string ControlId { get; set; }

	    public string MacroTypeId { get; set; }

	    public string MacroType { get; set; }

	    public string ActionTableId { get; set; }

	    public string ImageId { get; set; }

	    public string ImageName { get; set; }

	    public string ActionId { get; set; }

	    public string Tip { get; set; }

	    public string Label { get; set; }
	}
}
