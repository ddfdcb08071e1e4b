using System;
using UnityEngine;

// One tutorial: its tips, shown one at a time. The first actionSteps tips wait for the game (the menus call
// NextStage when the player did what the tip asks); the others are read and tapped away. Past the last tip the
// tutorial is finished and saved as done (Database.tutorials[stage] = 0).
[Serializable]
public class TutorialFlow
{
	public TutorialStage stage;
	public string[] tips;
	public int actionSteps;
	public int step;
	public bool running;

	public TutorialFlow(TutorialStage _stage, int _actionSteps, params string[] _tips)
	{
		stage = _stage;
		actionSteps = _actionSteps;
		tips = _tips;
	}

	public virtual void StartTutorial()
	{
		TutorialManager.Instance().curTutorial = this;
		step = 0;
		running = true;
		ShowMenu();
	}

	public virtual void NextStage()
	{
		if (!running)
			return;
		step++;
		// Past the last tip the tutorial finishes. With one tip, the first call finishes it.
		if (step >= tips.Length)
			FinishTutorial();
		else
			ShowMenu();
	}

	// the tip of the step, in the tutorial's sheet
	public virtual void ShowMenu()
	{
		if (running)
			TutorialManager.Instance().ShowTip(Language.Get(tips[step], "Tutorial"), step >= actionSteps);
	}

	public virtual bool IsActionStep()
	{
		return running && step < actionSteps;
	}

	public virtual void SaveFinish()
	{
		Database.Instance().tutorials[(int)stage] = 0;
		Database.Instance().Save();
	}

	public virtual void FinishTutorial()
	{
		if (!running)
			return;
		// Cleared first, so a second call stops at the guard.
		running = false;
		SaveFinish();
		TutorialManager tm = TutorialManager.Instance();
		tm.HideTip();
		if (tm.curTutorial == this)
			tm.curTutorial = null;
		tm.Finished(this);
	}
}
