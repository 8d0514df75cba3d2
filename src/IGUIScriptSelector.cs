using UnityEngine;

/// <summary>
/// Implementing this interface allows controls that 
/// derive from EZControl to determine which controls
/// are valid targets for transitions using the editor
/// </summary>
public interface IGUIScriptSelector
{
	/// <summary>
	/// Displays all valid scripts that export the IControl interface
	/// </summary>
	MonoBehaviour DrawScriptSelection(MonoBehaviour script, ref string method);
}
