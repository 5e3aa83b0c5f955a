using UnityEngine;

/// <summary>
/// A line or block of text. It holds its text, colour and anchor (nothing is drawn); its size follows the
/// text: charSize world units per line, half that per character.
/// </summary>
[AddComponentMenu("SimpleGUI/SimpleText")]
public class SimpleText : SimpleGUIElement
{
	public string text = string.Empty;
	public Color textColor = Color.white;
	public TextAnchor textAnchor = TextAnchor.UpperLeft;
	public LabelPos labelPos;
	public SimpleGUI.TextStyle textStyle;
	public bool hasShadow;
	public float charSize = 0.4f;

	public static SimpleText create(string text, bool hasShadow, SimpleGUI.TextStyle style)
	{
		SimpleText txt = new GameObject("Text").AddComponent<SimpleText>();
		txt.text = text;
		txt.hasShadow = hasShadow;
		txt.textStyle = style;
		txt.init();
		return txt;
	}

	/// <summary>
	/// Joins the two with spaces so the result is the given length (at least one space).
	/// </summary>
	public static string getTextWithSpacer(string left, string right, int length)
	{
		return left + new string(' ', Mathf.Max(1, length - left.Length - right.Length)) + right;
	}

	public void setText(string s)
	{
		text = s;
		calcScreenRect();
	}

	public void setTextColor(Color c)
	{
		textColor = c;
	}

	public void setTextAlpha(float a)
	{
		textColor.a = a;
	}

	public void setTextAnchor(TextAnchor anchor)
	{
		textAnchor = anchor;
	}

	/// <summary>
	/// Materials for rich text and its shadow (nothing is drawn, so nothing keeps them).
	/// </summary>
	public void setRichTextMaterials(Material[] mat, Material[] matShadow)
	{
	}

	public override Vector3 getWorldSize()
	{
		string[] lines = (text ?? string.Empty).Split('\n');
		int maxLen = 0;
		foreach (string line in lines)
			maxLen = Mathf.Max(maxLen, line.Length);
		Vector3 s = myTransform.lossyScale;
		return new Vector3(maxLen * charSize * 0.5f * s.x, lines.Length * charSize * s.y, 0);
	}
}
