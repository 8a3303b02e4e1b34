// Stand-in for Unity's UI module (UnityEngine.UI): a Text prints itself when its text changes, the
// only way a player reads it here.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		string shown = "";

		public string text
		{
			get { return shown; }
			set
			{
				if (value != shown)
				{
					shown = value;
					Engine.Print(name + ": " + value);
				}
			}
		}
	}
}
