/*
 * Holds quiz entries and a panel that asks one question and gives its fish and exp rewards for the
 * right answer. GetQuestion fills the texts, sets each answer button to the right or wrong
 * handler, and shows the panel. Both handlers show a message and hide the panel.
 */
#pragma warning disable 109
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class Question
{
	public string question;

	public int fish;

	public int exp;

	public string[] answers;

	/// <summary>
	/// Index into answers of the correct answer; GetQuestion compares each answer's index with it.
	/// </summary>
	public int result;
}

[Serializable]
public class QuestionMenu : BasePanel
{
	public CustomButton[] answerBtn;

	public Question[] questions;

	public exSpriteFont questionText;

	public exSpriteFont[] answersText;

	public CustomButton questionBtn;

	public exSpriteFont textFish;

	public bool questionOn;

	private Database data;

	public override void Awake()
	{
		data = Database.Instance();
		am = AudioManager.Instance();
	}

	/// <summary>
	/// Returns false without showing anything when questionOn is false or there are no questions;
	/// otherwise it uses question 0. The loop runs once per answer, so answersText and answerBtn
	/// need at least that many entries.
	/// </summary>
	public virtual bool GetQuestion()
	{
		int questionIndex = default(int);
		if (!questionOn)
		{
			return false;
		}
		questionIndex = 0;
		if (questionIndex >= questions.Length)
		{
			return false;
		}
		textFish.text = questions[questionIndex].fish.ToString();
		questionText.text = string.Empty;
		questionText.text = questions[questionIndex].question;
		questionText.text = questions[questionIndex].question;
		for (int i = 0; i < questions[questionIndex].answers.Length; i++)
		{
			answersText[i].text = questions[questionIndex].answers[i];
			if (i == questions[questionIndex].result)
			{
				answerBtn[i].releaseFunc = delegate()
				{
					RightAnswer();
				};
			}
			else
			{
				answerBtn[i].releaseFunc = delegate()
				{
					WrongAnswer();
				};
			}
		}
		ShowMenu();
		return true;
	}

	public virtual void WrongAnswer()
	{
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("WrongAnswer", "Questions"));
		HideMenu();
	}

	public virtual void RightAnswer()
	{
		int questionIndex = 0;
		// Rewards question 0, the same one GetQuestion shows. Clearing questionBtn's handler makes
		// that button do nothing after a right answer.
		data.AddLevelExp(questions[questionIndex].exp);
		data.player.AddFish(questions[questionIndex].fish);
		MenuSystem.Instance().infoMenu.UpdateText();
		am.PlaySFX(am.rankUp);
		questionBtn.releaseFunc = null;
		data.Save();
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("RightAnswer", "Questions"));
		HideMenu();
	}
}
