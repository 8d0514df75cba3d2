using UnityEngine;


/// <summary>
/// Interface for core widgets. basically anything that can
/// be included in a folder in the hierarchy view and affected
/// by a transition. Partly used as a flag for identifying
/// whether or not an object is an easyGUI object
/// </summary>
public interface IUIObject
{
	bool controlIsEnabled		{ get; set; }
	IUIContainer Container		{ get; set; }		

	/// <summary>
	/// Returns whether the container was accepted for this object.
	/// </summary>
	bool RequestContainership(IUIContainer cont);
	bool GotFocus();
	void LostFocus();
	
	/// <summary>
	/// Text comes back as a string; the keyboard info is passed by reference.
	/// </summary>
	string GetInputText(ref KEYBOARD_INFO info);
	string SetInputText(string text, int insert);
	
	void OnInput(POINTER_INFO ptr);		
	
	/// <summary>
	/// Both setters return a delegate.
	/// </summary>
	EZInputDelegate SetInputDelegate(EZInputDelegate del);
	EZValueChangedDelegate SetValueChangedDelegate(EZValueChangedDelegate del);
}


/// <summary>
/// Info that is passed along to the input delegate
/// whenever a widget recieves input. See the input
/// class for more info.
/// </summary>
public struct KEYBOARD_INFO
{
	public int insert;
}
