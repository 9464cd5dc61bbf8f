// Stand-in for Unity's UI InputField: holds its text; nothing types into it, so it is never focused.
namespace UnityEngine.UI
{
	public class InputField : EventSystems.UIBehaviour
	{
		private string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }

		public bool isFocused { get { return false; } }
	}
}
