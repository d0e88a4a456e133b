using UnityEngine;

public class MenuButtonSway : MonoBehaviour 
{
	public tk2dUIUpDownHoverButton swayingItem;

	
	GoTween t;

	bool swayBegan;


    void OnEnable()
	{
	}
	void OnDisable()
	{
	}


	void Awake()
	{

		// Only the button named "MenuPlay" sways from the start; its hovers resume this tween.
		if(this.gameObject.name == "MenuPlay")
		{
			t = Go.to( transform, 0.5f, new GoTweenConfig().localEulerAngles( new Vector3(0,0,3), true).setEaseType( GoEaseType.QuadInOut ).setIterations( -1, GoLoopType.PingPong ));
			swayBegan = true;
		}
		
	}

	void Update()
	{
		// The action input clicks this button, when hovered, every frame it is reported as pressed.
		if(InputManagerGlobal.Instance.IsActionPressed && swayingItem.IsOver)
		{
			swayingItem.uiItem.SimulateClick();
		}
	}
	
	void MenuSway(tk2dUIUpDownHoverButton but)
	{
		// The first hover creates the sway tween; later hovers resume it, and leaving pauses it.
		if(but.IsOver)
		{
			if(!swayBegan)
			{
				t = Go.to( transform, 0.5f, new GoTweenConfig().localEulerAngles( new Vector3(0,0,3), true).setEaseType( GoEaseType.QuadInOut ).setIterations( -1, GoLoopType.PingPong ));
				swayBegan = true;
			}
			else
			{
				t.play();
			}
		}
        else if (t != null)
        {
			t.pause();
        }
	}
}
