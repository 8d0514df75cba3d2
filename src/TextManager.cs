using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Looks up the display text of a string key (STR_...) in the text table Resources/Text, one
/// "KEY<tab>text" entry a line.
/// </summary>
public class TextManager : Base
{
	private static TextManager m_instance = null;
	public static TextManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(TextManager)) as TextManager;

				if (m_instance == null)
				{
					GameObject gameObject = new GameObject("TextManager");
					m_instance = gameObject.AddComponent<TextManager>();
				}
			}

			return m_instance;
		}
	}

	private Dictionary<string, string> m_texts;

	public override void Awake()
	{
		base.Awake();

		m_texts = new Dictionary<string, string>();

		TextAsset table = Resources.Load("Text") as TextAsset;
		foreach (string line in table.text.Split('\n'))
		{
			int tab = line.IndexOf('\t');
			if (tab > 0)
			{
				m_texts[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r');
			}
		}

		DontDestroyOnLoad(gameObject);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_texts = null;
	}

	/// <summary>
	/// A key missing from the table comes back as itself, so the gap shows on screen.
	/// </summary>
	public string GetText(string key)
	{
		string text;
		return m_texts.TryGetValue(key, out text) ? text : key;
	}
}
