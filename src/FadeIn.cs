/*
 * Draws a full-screen texture tinted with BaseColor whose alpha falls in a straight line from 1 to
 * 0 over Duration seconds. When it reaches 0 it sets Done, and if AutoDestroy is on it removes
 * this component on the next GUI pass.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour 
{
	public Texture BackGround ;
	public bool Done = false ;
	
	// Use this for initialization
	void Start () {
		if ( BackGround == null )
		{
			BackGround = Texture2D.whiteTexture;
		}
		else
		{
			BaseColor = Color.white ;
		}
		if ( IsStartToPlay )
		{
			StartFadeIn(Duration);
		}
	}

	public bool AutoDestroy = true;
	public bool IsStartToPlay = true ;
	public Color BaseColor = Color.black ;
	public float Duration = 2f ;
	private float EndTime ;

	
	void OnGUI ()
	{
		if ( Done )
		{
			if ( AutoDestroy )
				Destroy (this);
			return ;
		}
		// Alpha is the share of time left. With Duration 2 and 0.5 s gone, it is 1.5 / 2 = 0.75.
		float lerpAlpha = (EndTime - Time.time )/Duration ;
		if ( lerpAlpha <= 0 )
		{
			lerpAlpha = 0 ;
			Done = true ;
		}
		GUI.color = new Color (BaseColor.r,BaseColor.g,BaseColor.b,lerpAlpha);
		GUI.DrawTexture ( new Rect ( 0 , 0 ,Screen.width,Screen.height),BackGround);
	}
	
	public void StartFadeIn ( float duration )
	{
		EndTime = Time.time + duration ;
		Duration = duration ;
		Done = false ;
	}
}
