/*
 * Edits an XML settings file in place to add or remove a button Item in the Items list of the
 * Window named Main Toolbar, which sits under ADSK_CUI and CUIWindows. Both public methods load
 * the whole file and walk that same path, throwing InvalidOperationException at the first missing
 * step. Each then changes the tree, copies the unchanged file on disk to a timestamped backup
 * beside it, and only then saves over the original. Items are matched through
 * IsNullOrEmptyOrEqual, where an empty property acts as a wildcard and the rest compare without
 * regard to case.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Pri.LongPath;

namespace Library._3dsMax.Logic
{
	public static class SettingsEditorService
	{
		/// <summary>
		/// Returns false and leaves the file untouched when an Item already has the same actionID;
		/// otherwise it inserts the Item, writes the backup, saves and returns true.
		/// </summary>
		public static bool InsertButton(string inputFilePath, SettingsButtonData insertedButton, SettingsButtonData insertBefore = null)
		{
			if (!File.Exists(inputFilePath))
			{
				throw new InvalidOperationException("Input file " + inputFilePath + " not found.");
			}
			var document = XDocument.Load(inputFilePath);
			var root = document.Element("ADSK_CUI");
			if (root == null)
			{
				throw new InvalidOperationException("<ADSK_CUI> not found");
			}
			var CUIWindows = root.Element("CUIWindows");
			if (CUIWindows == null)
			{
				throw new InvalidOperationException("<CUIWindows> in <ADSK_CUI> not found");
			}
			// The window name is compared ignoring case and the first match wins; a Window with no
			// name attribute never matches.
			var window = CUIWindows.Elements("Window").FirstOrDefault((XElement element) => string.Equals(element.Attribute("name")
				?.Value, "Main Toolbar", StringComparison.OrdinalIgnoreCase));
			if (window == null)
			{
				throw new InvalidOperationException("<Window> with name = \"Main Toolbar\" not found");
			}
			var Items = window.Element("Items");
			if (Items == null)
			{
				throw new InvalidOperationException("<Items> in <Window> not found");
			}
			// This snapshot is taken before the new element exists and serves both the duplicate
			// check and the search for the insertion point.
			var iExistItems = Items.Elements("Item").ToArray();
			// A null or empty ActionId matches every Item, so then nothing is inserted whenever
			// Items already holds an Item.
			if (iExistItems.Any((XElement element) => SettingsEditorService.IsNullOrEmptyOrEqual(element, "actionID", insertedButton.ActionId)))
			{
				return false;
			}
			// XAttribute rejects a null value, so every property of insertedButton must be set.
			var buttonElement = new XElement("Item", new XAttribute("typeID", insertedButton.TypeId), new XAttribute("type", insertedButton.Type), new XAttribute("width", insertedButton.Width), new XAttribute("height", insertedButton.Height), new XAttribute("controlID", insertedButton.ControlId), new XAttribute("macroTypeID", insertedButton.MacroTypeId), new XAttribute("macroType", insertedButton.MacroType), new XAttribute("actionTableID", insertedButton.ActionTableId), new XAttribute("imageID", insertedButton.ImageId), new XAttribute("imageName", insertedButton.ImageName), new XAttribute("actionID", insertedButton.ActionId), new XAttribute("tip", insertedButton.Tip), new XAttribute("label", insertedButton.Label));
			// HasElements counts any child element, not only Item; without an insertion point the
			// button is appended as the last child.
			if (!Items.HasElements || insertBefore == null)
			{
				Items.Add(buttonElement);
			}
			else
			{
				// The first Item matching every non-empty field of insertBefore is the insertion
				// point; for example, one with only ActionId "x" set matches the first Item whose
				// actionID is "X" in any case.
				var elementForInsert = iExistItems.FirstOrDefault((XElement element) => SettingsEditorService.IsNullOrEmptyOrEqual(element, "typeID", insertBefore.TypeId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "type", insertBefore.Type) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "width", insertBefore.Width) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "height", insertBefore.Height) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "controlID", insertBefore.ControlId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "macroTypeID", insertBefore.MacroTypeId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "macroType", insertBefore.MacroType) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "actionTableID", insertBefore.ActionTableId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "imageID", insertBefore.ImageId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "imageName", insertBefore.ImageName) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "actionID", insertBefore.ActionId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "tip", insertBefore.Tip) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "label", insertBefore.Label));
				if (elementForInsert == null)
				{
					throw new InvalidOperationException("Can not find insertBefore button");
				}
				elementForInsert.AddBeforeSelf(buttonElement);
			}
			var settingsFilePath = Path.GetDirectoryName(inputFilePath) ?? string.Empty;
			var originalFileName = Path.GetFileNameWithoutExtension(inputFilePath);
			var originalFileExtension = Path.GetExtension(inputFilePath);
			// The timestamp has minute resolution, so with overwrite set, a second edit in the
			// same minute replaces the earlier backup.
			var dateString = DateTime.Now.ToString("yy_MM_dd_HH_mm");
			var backupFilePath = Path.Combine(settingsFilePath, string.Join("_", originalFileName, dateString, "BackUp") + originalFileExtension);
			// The copy is taken from the file on disk, which still holds the text from before the
			// edit because the change exists only in memory.
			File.Copy(inputFilePath, backupFilePath, overwrite: true);
			// Throwing here skips the save, so the original file keeps its old content.
			if (!File.Exists(backupFilePath))
			{
				throw new InvalidOperationException("Can not create backup file");
			}
			document.Save(inputFilePath);
			return true;
		}

		/// <summary>
		/// Removes every Item matching all non-empty fields of removedButton and returns how many
		/// were removed; the file is backed up and rewritten even when the count is zero.
		/// </summary>
		public static int RemoveButton(string inputFilePath, SettingsButtonData removedButton)
		{
			if (!File.Exists(inputFilePath))
			{
				throw new InvalidOperationException("Input file " + inputFilePath + " not found.");
			}
			var document = XDocument.Load(inputFilePath);
			var root = document.Element("ADSK_CUI");
			if (root == null)
			{
				throw new InvalidOperationException("<ADSK_CUI> not found");
			}
			var CUIWindows = root.Element("CUIWindows");
			if (CUIWindows == null)
			{
				throw new InvalidOperationException("<CUIWindows> in <ADSK_CUI> not found");
			}
			var window = CUIWindows.Elements("Window").FirstOrDefault((XElement element) => string.Equals(element.Attribute("name")
				?.Value, "Main Toolbar", StringComparison.OrdinalIgnoreCase));
			if (window == null)
			{
				throw new InvalidOperationException("<Window> with name = \"Main Toolbar\" not found");
			}
			var Items = window.Element("Items");
			if (Items == null)
			{
				throw new InvalidOperationException("<Items> in <Window> not found");
			}
			// ToArray fixes the matches before any removal changes the sequence being filtered; a
			// removedButton with every field empty matches, and so removes, every Item.
			var elements = Items.Elements("Item").Where((XElement element) => SettingsEditorService.IsNullOrEmptyOrEqual(element, "typeID", removedButton.TypeId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "type", removedButton.Type) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "width", removedButton.Width) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "height", removedButton.Height) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "controlID", removedButton.ControlId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "macroTypeID", removedButton.MacroTypeId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "macroType", removedButton.MacroType) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "actionTableID", removedButton.ActionTableId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "imageID", removedButton.ImageId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "imageName", removedButton.ImageName) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "actionID", removedButton.ActionId) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "tip", removedButton.Tip) && SettingsEditorService.IsNullOrEmptyOrEqual(element, "label", removedButton.Label)).ToArray();
			foreach (var element2 in elements)
			{
				element2.Remove();
			}
			var settingsFilePath = Path.GetDirectoryName(inputFilePath) ?? string.Empty;
			var originalFileName = Path.GetFileNameWithoutExtension(inputFilePath);
			var originalFileExtension = Path.GetExtension(inputFilePath);
			var dateString = DateTime.Now.ToString("yy_MM_dd_HH_mm");
			var backupFilePath = Path.Combine(settingsFilePath, string.Join("_", originalFileName, dateString, "BackUp") + originalFileExtension);
			File.Copy(inputFilePath, backupFilePath, overwrite: true);
			if (!File.Exists(backupFilePath))
			{
				throw new InvalidOperationException("Can not create backup file");
			}
			document.Save(inputFilePath);
			return elements.Count();
		}

		/// <summary>
		/// An empty value matches anything; otherwise a missing attribute yields null and never
		/// matches, so "Tool" matches an attribute value of "tool" but not an absent attribute.
		/// </summary>
		private static bool IsNullOrEmptyOrEqual(XElement element, string attributeName, string value)
		{
			return string.IsNullOrEmpty(value) || string.Equals(element.Attribute(attributeName)?.Value, value, StringComparison.OrdinalIgnoreCase);
		}
	}
}
