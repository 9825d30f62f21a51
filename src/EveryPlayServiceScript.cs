/*
 * Drives an Everyplay recording panel that slides on a TweenTransform. ButtonClick either closes
 * the panel or opens it in one of three layouts: recording controls while recording, the full
 * layout once a recording has been started, otherwise the short starter layout. Every action that
 * reaches Everyplay also closes the panel. Everyplay event handlers are attached in Awake and
 * removed in OnDestroy.
 */
using UnityEngine;


public class EveryPlayServiceScript : MonoBehaviour {

	public UI2DSprite everyPlayRecordIcon;
	public UI2DSprite everyPlayRecordMainMenuIcon;

	bool isLoaded;
	
	public TweenAlpha taDisWarning;

	public bool isToggled;
	
	public GameObject DisabledRecordingUI;
	public GameObject EnabledRecordingUI;

	public Transform defaultUIPos;
	public Transform shortUIPos;
	public Transform fullUIPos;
	
	private TweenTransform tweenTransform;

	void Awake () {
		Everyplay.RecordingStarted += RecordingStarted;
		Everyplay.RecordingStopped += RecordingStopped;
		Everyplay.ReadyForRecording += ReadyForRecording;
		// HideUI and all the Show methods use this component, so the same object needs a
		// TweenTransform.
		tweenTransform = GetComponent<TweenTransform>();
	}

	void OnDestroy () {
		Everyplay.RecordingStarted -= RecordingStarted;
		Everyplay.RecordingStopped -= RecordingStopped;
		Everyplay.ReadyForRecording -= ReadyForRecording;
	}

	public void StartRecording () {
		Everyplay.StartRecording();
		HideUI();
		// Once set, isLoaded stays true for this component's lifetime, so later openings use the
		// full layout.
		isLoaded = true;
	}

	public void StopRecording () {
		Everyplay.StopRecording();
		HideUI();
	}
	
	private void  RecordingStarted () {
	}

	private void  RecordingStopped () {
	}

	private void  ReadyForRecording (bool enabled) {
	}
	
	public void OpenEveryplay()
	{
		Everyplay.Show();
		HideUI();
	}

	public void EditVideo()
	{
		// On the game over screen, with isCapEnabled false, a warning tween plays instead of
		// playback.
		if(GameManager.Instance.gameState == GameState.GameOverScreen && !GameManager.Instance.isCapEnabled)
		{
			taDisWarning.PlayForward();
			return;
		}
		Everyplay.PlayLastRecording();
		HideUI();
	}

	public void ShareVideo()
	{
		if(GameManager.Instance.gameState == GameState.GameOverScreen && !GameManager.Instance.isCapEnabled)
		{
			taDisWarning.PlayForward();
			return;
		}
		Everyplay.ShowSharingModal();
		HideUI();
	}

	public void StartOrStopRecording()
	{
		if(!Everyplay.IsRecording())
		{
			StartRecording();
		}
		else
		{
			StopRecording();
		}
	}

	public void ButtonClick()
	{
		// isToggled tracks whether the panel is open, so the same button opens and closes it.
		if(isToggled)
		{
			HideUI();
		}
		else
		{
			if(Everyplay.IsRecording())
			{
				ShowRecordingUI();
			}
			else if(isLoaded)
			{
				ShowFullUI();
			}
			else
			{
				ShowStarterUI();
			}
			isToggled = true;
		}
	}

	public void HideUI()
	{
		isToggled = false;
		// Playing in reverse moves the panel back to the tween's starting position.
		tweenTransform.PlayReverse();
	}

	void ShowStarterUI()
	{
		// The starter and recording layouts share the short position and differ only in which
		// recording UI is active.
		tweenTransform.to = shortUIPos;
		EnabledRecordingUI.SetActive(false);
		DisabledRecordingUI.SetActive(true);
		tweenTransform.PlayForward();
		Debug.Log("SHOWING STARTER UI");
	}

	void ShowFullUI()
	{
		tweenTransform.to = fullUIPos;
		EnabledRecordingUI.SetActive(false);
		DisabledRecordingUI.SetActive(true);
		tweenTransform.PlayForward();
	}

	void ShowRecordingUI()
	{
		tweenTransform.to = shortUIPos;
		EnabledRecordingUI.SetActive(true);
		DisabledRecordingUI.SetActive(false);
		tweenTransform.PlayForward();
	}
	
}
