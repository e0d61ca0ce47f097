/*
 * Shows one modal popup with an icon, title, text and up to two buttons, reached through static
 * Show and Hide on the single instance registered in Awake. The popup starts hidden; Show fills it
 * in and activates it, and every button hides it again. The submit button reads back the lockDesc
 * text that Show put in lockLabel and uses it as an action key to switch Operate.State.
 */
using UnityEngine;


public class MessageBox : MonoBehaviour
{
	private static MessageBox instance;

	public UILabel titleLabel;
	public UILabel clueLabel;
	public UILabel lockLabel;
	public UILabel submitLabel;
	public Button closeBtn;
	public Button backgroundBtn;
	public Button submitBtn;
	public Button submitBtn2;
	public UISprite icon;

	void Awake()
	{
		instance = this;
		Hide();

		closeBtn.eClick += ((GameObject target) => {
			Hide();
		});

		backgroundBtn.eClick += ((GameObject target) => {
			Hide();
		});

		submitBtn2.eClick += ((GameObject target) => {
			Hide();
		});

		// Only a lockLabel equal to one of the three localized keys changes state; any other text
		// just closes the popup. MountainCtr.instance.isUsing is cleared in every case, so
		// MountainCtr.instance must exist when submit is clicked.
		submitBtn.eClick += ((GameObject target) => {
			if (lockLabel.text.Equals(TxtReader.LocalString("messagebox_game")))
			{
				Operate.State = Operate.STATE.游戏;
				if (GameUI.instance != null)
				{
					GameUI.instance.Redraw();
				}
			}
			else if (lockLabel.text.Equals(TxtReader.LocalString("messagebox_store")))
			{
				Operate.MarkAll();
				Operate.State = Operate.STATE.商店;
				StoreUI.Redraw();
				Operate.instance.ResetScrollView();
			}
			else if (lockLabel.text.Equals(TxtReader.LocalString("messagebox_achiv")))
			{
				Operate.State = Operate.STATE.成就;
			}

			MountainCtr.instance.isUsing = false;
			Hide();
		});
	}

	public static void Hide()
	{
		if (instance != null)
		{
			instance.gameObject.SetActive(false);
		}
	}

	public static void Show(string iconName, string title, string desc, string lockDesc = "", string submit = null)
	{
		if (instance == null)
		{
			return;
		}

		// title must be non-null here. This exact title moves submit to x -105 and shows the
		// second button beside it; any other title centres submit at x 0 and hides the second
		// button.
		if (title.Equals("警告"))
		{
			instance.submitBtn.transform.localPosition = new Vector3(-105, -94, 0);
			instance.submitBtn2.gameObject.SetActive(true);
		}
		else
		{
			instance.submitBtn.transform.localPosition = new Vector3(0, -94, 0);
			instance.submitBtn2.gameObject.SetActive(false);
		}
		instance.titleLabel.text = title;
		instance.clueLabel.text = desc;
		instance.lockLabel.text = lockDesc;
		instance.icon.spriteName = iconName;
		instance.icon.MakePixelPerfect();
		if (string.IsNullOrEmpty(submit))
		{
			instance.submitBtn.gameObject.SetActive(false);
		}
		else
		{
			instance.submitBtn.gameObject.SetActive(true);
			instance.submitLabel.text = submit;
		}

		instance.gameObject.SetActive(true);
	}

}
