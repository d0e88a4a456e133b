// keys that dispaly in the end of chapter HUD
// important: because the generalized display stat system relies on key values that dynamically change over time,
// any numerical clusters like killedBoar = 71ish% vs. didntKillBoar = 31ish% will have to be manually entered into the HUD file

public class ServerStatsStrings
{
	/// <summary>
	/// These are the labels shown in the end of chapter HUD, so editing the text changes what the
	/// HUD shows.
	/// </summary>
	public const string ritaPinched = "Rita pinched by crab";
	public const string steveDefeatedCrab = "Rita avoided crab pinch";
	
	public const string killedBoar = "Killed a boar";
	public const string didntKillBoar = "Didn't kill a boar";
	public const string mentionedDivorce = "Brought up divorce papers";
	
	public const string garrettConcussion = "Garrett received concussion";
	
	public const string steveOnFire = "Steve caught fire";
	
	// rifle vs. camp
	public const string campDefended = "Camp food defended";
	public const string campCarefulDefense = "Camp defense attempted";
	public const string campNotDefended = "Camp hid from boars";
	
	public const string garrettLeeches = "Garrett got leeches";
	
	// snake encounter
	public const string snakeEncountered = "Snake encountered";
	
	// deteriorate day 2/3
	public const string sosDay2 = "Built SOS early on";
	public const string sosDay3 = "Built SOS later on";
	public const string wreckageDay2 = "Wreckage searched early on";
	public const string wreckageDay3 = "Wreckage searched later on";
	
	// explorer talk
	public const string ritaStayedAtCamp = "Rita too injured to work";
	
	/// <summary>
	/// Starts with a space because it follows a name directly, e.g. name + bitTheDust.
	/// </summary>
	public const string bitTheDust = " bit the dust!";
	public const string noOneBitTheDust = "No one bit the dust!";
}
