/*
 * Three pieces of state drive the box: the queue of waiting messages, cur (the one on screen, null
 * while the box is free) and last (the one added most recently, which may still be waiting).
 * Adding shows a message at once only while cur is null. ShowNext registers Back with
 * InputManager, and Answer removes it again before the callback runs. Instance finds the component
 * in the scene on first use and keeps it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The message box: messages wait in a queue and one at a time is on screen with its buttons (OK; yes/no; three
// choices). A button closes the message, then runs its callback (ICallable, method or lambda), then the next
// message shows. SetYNDisplay / SetChooseDisplay name the buttons of the message added last. While a message is
// shown, Escape answers it like "no" / "OK".
[Serializable]
public class MessageManager : MonoBehaviour
{
	/// <summary>
	/// When button i is pressed, funcs[i] goes to CustomButton.Call; labels holds the button texts
	/// in the same order.
	/// </summary>
	class Message
	{
		public MessageBoxType type;
		public string title;
		public string text;
		public object[] funcs;
		public string[] labels;
	}

	[NonSerialized]
	private static MessageManager instance;

	public GameObject panel;
	public exSpriteFont tTitle;
	public exSpriteFont tText;
	public CustomButton okBtn;
	public CustomButton yesBtn;
	public CustomButton noBtn;
	public CustomButton[] chooseBtns = new CustomButton[0];
	public exSpriteFont tOk;
	public exSpriteFont tYes;
	public exSpriteFont tNo;
	public exSpriteFont[] tChoose = new exSpriteFont[0];

	private Queue<Message> messages = new Queue<Message>();
	private Message cur;
	private Message last;

	public static MessageManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(MessageManager)) as MessageManager;
		return instance;
	}

	public virtual void Start()
	{
		okBtn.releaseFunc = (Action)delegate() { Answer(0); };
		yesBtn.releaseFunc = (Action)delegate() { Answer(0); };
		noBtn.releaseFunc = (Action)delegate() { Answer(1); };
		for (int i = 0; i < chooseBtns.Length; i++)
		{
			// A for loop shares one i across iterations, so each lambda needs its own copy;
			// without it every choice button would answer chooseBtns.Length.
			int n = i;
			chooseBtns[i].releaseFunc = (Action)delegate() { Answer(n); };
		}
		// A message added before Start, from another object's Awake, is already on screen and must
		// not be hidden.
		if (cur == null)
			Hide();
	}

	// a message with an OK button
	public virtual void AddMessage(string _title, string _text)
	{
		Add(MessageBoxType.Message, _title, _text, new object[0], Language.Get("OK", "Menu"));
	}

	// yes runs _func, no only closes
	public virtual void AddMessage(string _title, string _text, object _func)
	{
		Add(MessageBoxType.YN, _title, _text, new object[] { _func, null }, Language.Get("YES", "Menu"), Language.Get("NO", "Menu"));
	}

	// three choices
	public virtual void AddMessage(string _title, string _text, object _func1, object _func2, object _func3)
	{
		Add(MessageBoxType.Choose, _title, _text, new object[] { _func1, _func2, _func3 }, Language.Get("YES", "Menu"), Language.Get("NO", "Menu"), Language.Get("Later", "Menu"));
	}

	public virtual void AddYNMessage(string _title, string _text, object _yesFunc, object _noFunc)
	{
		Add(MessageBoxType.YN, _title, _text, new object[] { _yesFunc, _noFunc }, Language.Get("YES", "Menu"), Language.Get("NO", "Menu"));
	}

	public virtual void AddOKMessage(string _title, string _text, object _func)
	{
		Add(MessageBoxType.OK, _title, _text, new object[] { _func }, Language.Get("OK", "Menu"));
	}

	public virtual void SetYNDisplay(string _yes, string _no)
	{
		// Until a message has been added, last is null, so call this only after an Add. If last is
		// still waiting, its new labels are used when it shows; if it is on screen, it is drawn
		// again.
		last.labels = new string[] { _yes, _no };
		if (last == cur)
			Display();
	}

	public virtual void SetChooseDisplay(string _choose1, string _choose2, string _choose3)
	{
		last.labels = new string[] { _choose1, _choose2, _choose3 };
		if (last == cur)
			Display();
	}

	void Add(MessageBoxType _type, string _title, string _text, object[] _funcs, params string[] _labels)
	{
		last = new Message { type = _type, title = _title, text = _text, funcs = _funcs, labels = _labels };
		messages.Enqueue(last);
		if (cur == null)
			ShowNext();
	}

	void ShowNext()
	{
		if (messages.Count == 0)
			return;
		cur = messages.Dequeue();
		InputManager.Instance().AddBackFunction((Action)Back);
		Display();
	}

	void Display()
	{
		ClearTexts();
		panel.SetActive(true);
		tTitle.text = cur.title;
		tText.text = cur.text;
		bool yn = cur.type == MessageBoxType.YN;
		bool choose = cur.type == MessageBoxType.Choose;
		// The OK button serves both MessageBoxType.Message and MessageBoxType.OK.
		okBtn.gameObject.SetActive(!yn && !choose);
		yesBtn.gameObject.SetActive(yn);
		noBtn.gameObject.SetActive(yn);
		for (int i = 0; i < chooseBtns.Length; i++)
			chooseBtns[i].gameObject.SetActive(choose);
		if (yn)
		{
			tYes.text = cur.labels[0];
			tNo.text = cur.labels[1];
		}
		else if (choose)
		{
			// Both lengths bound the loop, so fewer labels or fewer text fields cannot index past
			// an array.
			for (int i = 0; i < tChoose.Length && i < cur.labels.Length; i++)
				tChoose[i].text = cur.labels[i];
		}
		else
			tOk.text = cur.labels[0];
	}

	void ClearTexts()
	{
		tTitle.text = tText.text = tOk.text = tYes.text = tNo.text = string.Empty;
		for (int i = 0; i < tChoose.Length; i++)
			tChoose[i].text = string.Empty;
	}

	void Hide()
	{
		panel.SetActive(false);
		ClearTexts();
		okBtn.gameObject.SetActive(false);
		yesBtn.gameObject.SetActive(false);
		noBtn.gameObject.SetActive(false);
		for (int i = 0; i < chooseBtns.Length; i++)
			chooseBtns[i].gameObject.SetActive(false);
	}

	// the back key: "no" for a question, the last choice, "OK" for a message
	public virtual void Back()
	{
		// For YN, index 1 is "no"; for Choose, index 2 is the third choice ("Later").
		Answer(cur.type == MessageBoxType.YN ? 1 : cur.type == MessageBoxType.Choose ? 2 : 0);
	}

	public virtual void Answer(int _index)
	{
		if (cur == null)
			return;
		// Because cur is cleared before the callback runs, a callback that adds a message gets the
		// head of the queue shown at once by Add. The check below then keeps ShowNext from
		// replacing it.
		Message answered = cur;
		cur = null;
		InputManager.Instance().RemoveBackFunction((Action)Back);
		Hide();
		AudioManager am = AudioManager.Instance();
		am.PlaySound(am.menuPush);
		// AddMessage with only a title and text has no funcs, so its OK (index 0 of an empty
		// array) only closes the box.
		if (_index < answered.funcs.Length)
			CustomButton.Call(answered.funcs[_index]);
		if (cur == null)
			ShowNext();
	}
}
