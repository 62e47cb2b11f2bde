// Stand-in for TextMeshPro (TMPro.TMP_Text, TextMeshPro, TextMeshProUGUI): keeps the text and colour and measures the text roughly from its length; nothing is drawn.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
	public abstract class TMP_Text : MonoBehaviour
	{
		static readonly Regex s_Tags = new Regex("<[^>]*>");

		[SerializeField] string m_text = "";
		[SerializeField] Color m_fontColor = Color.white;

		// Height of one line in the component's units.
		protected abstract float LineHeight { get; }

		public string text
		{
			get => m_text;
			set => m_text = value ?? "";
		}

		public void SetText(string sourceText) => text = sourceText;

		public Color color
		{
			get => m_fontColor;
			set => m_fontColor = value;
		}

		// Width of the longest line and height of all lines, rich-text tags left out (a <sprite> counts as one character).
		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (var line in Lines()) longest = Math.Max(longest, line.Length);
				return longest * LineHeight * 0.55f;
			}
		}

		public float preferredHeight => Lines().Length * LineHeight;

		string[] Lines()
		{
			var visible = s_Tags.Replace(m_text.Replace("<br>", "\n"), m => m.Value.StartsWith("<sprite") ? "#" : "");
			return visible.Length == 0 ? new string[0] : visible.Split('\n');
		}
	}

	// Text in world space (units of the scene).
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMeshPro : TMP_Text
	{
		protected override float LineHeight => 3.6f;
	}

	// Text on a canvas (pixels).
	[RequireComponent(typeof(RectTransform))]
	public class TextMeshProUGUI : TMP_Text
	{
		protected override float LineHeight => 36f;
	}
}
