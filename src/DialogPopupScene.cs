/*
 * Plays a two-sided conversation in a popup. OnSet takes a DialogPopupData and starts a coroutine
 * that clears the previous run, loads the text resource "tutorial/dialog_<mapID>_<dialogID>",
 * parses it into DialogComponent lines and then shows the first line. Each OnTap shows the next
 * line. It swaps the portrait on the speaker's side when the speaker changes and moves the say and
 * listen animations between the two sides. A tap past the last line plays disappear animations,
 * clears the text and closes the popup half a second later. OnSkip jumps straight to that ending,
 * and the skip button asks for confirmation first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using MovementEffects;

public class DialogPopupScene : SSController
{
	public Image[] portraits;
	public List<Sprite> characters;
	public Animator[] anims;
	public Text dialogText;
	public GameObject SkipGo;
	private int counter;
	private bool isClosing;
	private DialogPopupData popupData;
	public List<DialogComponent> dialog = new List<DialogComponent>();
	/// <summary>
	/// Speaker id currently shown on each side (index 0 or 1); -1 means nobody has appeared on that
	/// side yet.
	/// </summary>
	private int[] charID = new int[2];
	/// <summary>
	/// Whether each side is in its talking pose, so say and listen triggers only fire on a change.
	/// </summary>
	private bool[] isSaying = new bool[2];

	public override void OnSet(object mdata)
	{
		base.OnSet(mdata);
		SkipGo.SetActive(true);
		popupData = (DialogPopupData)mdata;
		characters = popupData.characters;
		Timing.RunCoroutine(ReadDialogData(popupData.mapID, popupData.dialogID), Segment.SlowUpdate);
	}

	IEnumerator<float> ReadDialogData(int mapID, int dialogID)
	{
		yield return 0f;
		dialog.Clear();
		counter = 0;
		isClosing = false;
		for (int i = 0; i < charID.Length; i++)
		{
			charID[i] = -1;
		}
		for (int i = 0; i < isSaying.Length; i++)
		{
			isSaying[i] = false;
		}
		for (int i = 0; i < anims.Length; i++)
		{
			anims[i].SetTrigger(Animator.StringToHash("init"));
		}
		// Lines are separated by '@' and fields by '_'. For example "2_1_Hi" gives id 2, side 1
		// and text "Hi". A line with fewer than three fields is still added, with id 0, side 0 and
		// null text.
		string[] data = GlobalFunction.GetText("tutorial/dialog_" + mapID + "_" + dialogID).Split('@');
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				DialogComponent component = new DialogComponent();
				string[] parts = data[i].Split('_');
				if (parts.Length > 2)
				{
					component.id = int.Parse(parts[0]);
					component.side = int.Parse(parts[1]);
					component.text = parts[2];
				}
				dialog.Add(component);
			}
		}
		// The first line appears on its own after this delay, so the counter starts at 0 and the
		// first OnTap shows dialog[0].
		yield return Timing.WaitForSeconds(0.5f);
		OnTap();
	}

	public override void OnShow()
	{
		base.OnShow();
	}

	public override void OnHide()
	{
		base.OnHide();
	}

	public override void Start()
	{
		base.Start();
	}

	void Hide()
	{
		SSSceneManager.Instance.Close(false, null);
	}

	public void OnTap()
	{
		if (counter >= dialog.Count)
		{
			// isClosing stops extra taps during the 0.5 s hide delay from starting a second close.
			if (!isClosing)
			{
				for (int i = 0; i < anims.Length; i++)
				{
					// Only sides that have shown a speaker get a disappear trigger.
					if (charID[i] != -1)
					{
						anims[i].SetTrigger(Animator.StringToHash("disappear"));
					}
				}
				dialogText.text = string.Empty;
				Timing.RunCoroutine(HidePopup(0.5f), Segment.SlowUpdate);
				isClosing = true;
			}
		}
		else
		{
			int side = dialog[counter].side;
			// A new speaker on this side gets a new portrait from characters[id] and an appear
			// trigger. The same speaker who had been listening gets a say trigger. The same
			// speaker who is still talking gets no trigger.
			if (charID[side] != dialog[counter].id)
			{
				portraits[side].sprite = characters[dialog[counter].id];
				charID[side] = dialog[counter].id;
				isSaying[side] = true;
				anims[side].SetTrigger(Animator.StringToHash("appear"));
			}
			else if (!isSaying[side])
			{
				isSaying[side] = true;
				anims[side].SetTrigger(Animator.StringToHash("say"));
			}
			// The other side is 1 when side is 0 and 0 when side is 1; if it was talking it
			// switches to listen.
			int otherSide = (side + 1) % 2;
			if (isSaying[otherSide])
			{
				isSaying[otherSide] = false;
				anims[otherSide].SetTrigger(Animator.StringToHash("listen"));
			}
			dialogText.text = dialog[counter].text;
			counter++;
		}
	}

	public void OnSkip()
	{
		counter = dialog.Count;
		OnTap();
	}

	public void OnClickSkipButton()
	{
		// Skipping is offered only while data is loaded and the map-0 skip flag is unset.
		// Confirming records the skip for this popup's mapID before ending the dialog.
		if (popupData != null && !Data.BaseUser.Instance.TutorialData.IsSkipMap0)
		{
			GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("tutorial/tutorial_skip_notify"), delegate(bool result) {
				if (result)
				{
					Data.BaseUser.Instance.TutorialData.SetAndSaveSkipMap(popupData.mapID);
					OnSkip();
				}
			}, null);
		}
	}

	IEnumerator<float> HidePopup(float time)
	{
		yield return Timing.WaitForSeconds(time);
		Hide();
	}
}

/// <summary>
/// One parsed dialog line: id indexes the characters sprite list, and side (0 or 1) picks the
/// portrait and animator.
/// </summary>
public class DialogComponent
{
	public int id;
	public int side;
	public string text;
}
