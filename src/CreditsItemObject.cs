/// <summary>
/// Holds one credits entry's text, fixed when it is constructed.
/// </summary>
public class CreditsItemObject
{
	public string Text { get; private set; }
	
	public CreditsItemObject(string text)
	{
		Text = text;
	}
}
