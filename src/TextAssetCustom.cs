/// <summary>
/// A text resource's name (file name without extension) and its text.
/// </summary>
public class TextAssetCustom
{
	public string name;
	public string text;

	public TextAssetCustom(string name, string text)
	{
		this.name = name;
		this.text = text;
	}
}
