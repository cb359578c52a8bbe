// Stand-in for UnityEngine.UI.Text: keeps its text and style; its preferred size is plain arithmetic on the
// text (each character half the font size wide, each line lineSpacing × font size high).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic, ILayoutElement
	{
		[SerializeField] string m_Text = "";

		public Font font;
		public int fontSize = 14;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public float lineSpacing = 1f;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public float preferredWidth
		{
			get
			{
				float widest = 0f;
				foreach (string line in m_Text.Split('\n'))
					widest = Mathf.Max(widest, line.Length * fontSize * 0.5f);
				return widest;
			}
		}

		public float preferredHeight
		{
			get { return m_Text.Split('\n').Length * fontSize * lineSpacing; }
		}

		public float minWidth { get { return 0f; } }
		public float minHeight { get { return 0f; } }
		public float flexibleWidth { get { return -1f; } }
		public float flexibleHeight { get { return -1f; } }
		public int layoutPriority { get { return 0; } }

		public void CalculateLayoutInputHorizontal()
		{
		}

		public void CalculateLayoutInputVertical()
		{
		}
	}
}
