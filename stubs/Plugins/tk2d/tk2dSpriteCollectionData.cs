// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: the sprite names of an atlas, in id order (set by the start).
using System;
using System.Collections.Generic;

[Serializable]
public class tk2dSpriteCollectionData
{
	public List<string> spriteNames = new List<string>();
}
