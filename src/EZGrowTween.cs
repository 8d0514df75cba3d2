/*
 * Interfaces for controls and editor drawing. IControl covers a control's text, copying from
 * another control, the editor's state-selection GUI and its transition lists by index. IGUIHelper
 * abstracts labeled field widgets for enums, colors, vectors, numbers, text and objects.
 */
using UnityEngine;
using System;

public interface IControl
{
	string Text { get; set; }
	void		Copy(IControl c);
	int			DrawPreStateSelectGUI(int selState, bool inspector);
	int			DrawPostStateSelectGUI(int selState);
	void		DrawPreTransitionUI(int selState, IGUIScriptSelector gui);
    string[]	EnumStateElements();
	
    EZTransitionList GetTransitions(int index);
    
    EZTransitionList[] Transitions { get; set; }
}

public interface IGUIHelper
{
    Enum EnumField(string label, Enum selected);
    Color ColorField(string label, Color color);
    Vector3 Vector3Field(string label, Vector3 val);
    float FloatField(string label, float val);
    string TextField(string label, string val);
    UnityEngine.Object ObjectField(string label, Type type, UnityEngine.Object obj);
}
