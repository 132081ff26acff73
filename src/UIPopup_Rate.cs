/*
 * Opens the game's Google Play store page, closes the pop-up, then stores review state 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPopup_Rate : UIPopup
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}

	public void OnReview()
	{
		Application.OpenURL(String.Format("https://play.google.com/store/apps/details?id={0}", Application.identifier));
		OnClosePopup ();

		Immortal<UserDataManager>.instance.SetReviewState ((int)ReviewState.Reviewed);
	}
}
