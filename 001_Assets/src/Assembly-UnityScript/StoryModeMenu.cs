/*
 * Shows the story map as three scrollable chapters of ten levels, each with level points and an
 * endless-mode point. ShowMenu registers the back action and calls Init. Init rebinds the buttons,
 * finds the latest unlocked level, styles every point from EnemyManager's unlock and mission
 * state, picks the opening chapter and scrolls to it. Left, Right and swipes change index, which
 * UpdateIndex clamps and RefreshMenu turns into the title and arrows. Level buttons run small
 * invoker objects that open the story or endless ready panel.
 */
using UnityEngine;
using Boo.Lang;
using System;

[System.Serializable]
public class StoryModeMenu : GameMenu
{
		public CustomButton backBtn;
		public CustomButton leftBtn;
		public CustomButton rightBtn;
		public LevelPoint[] levelPoints;
		public LevelPoint[] endlessLevelPoints;
		public Transform mapTransform;
		public exSpriteFont titleText;
		public ScrollingBlockList scrollingList;
		public exSpriteFont textNew;
		public bool isNewStage  =  false;
		float BLOCK_DIST  =  1500f;
		int LEVEL_NUM  =  10;
		int FIRST_CHAPTER  =  0;
		int LAST_CHAPTER  =  2;
		/// <summary>
		/// Current chapter, which is -1 until the first Init and 0..2 once UpdateIndex has run.
		/// </summary>
		int index  =  -1;
		int latestLevel  =  0;
		/// <summary>
		/// Unlock snapshot of 30 story levels, taken in Start and again in each Init. Init compares
		/// against the previous snapshot to detect a newly unlocked level 20.
		/// </summary>
		bool[] levelStatus  =  new bool[30];
		Color COLOR_CYAN  =  new Color(0.21176471f, 0.76862746f, 0.8666667f, 1);
		Color COLOR_DARK_CYAN  =  new Color(0.05882353f, 0.4392157f, 0.5019608f, 1);
		Color COLOR_GRAY  =  new Color(0.59607846f, 0.59607846f, 0.59607846f, 1);
		Color COLOR_RED  =  new Color(0.36862746f, 0.08627451f, 0.05882353f, 1);
		Color COLOR_PURPLE  =  new Color(0.29803923f, 0.105882354f, 0.36078432f, 1);
		public override void Start()
		{
			EnemyManager enemyManager  =  EnemyManager.Instance();
			int i = 0;
			base.Start();
			for (i = 0; i < levelStatus.Length; i++)
				levelStatus[i] = enemyManager.GetStoryLevelUnlocked(i);
			this.isNewStage = false;
		}
		public override void ShowMenu()
		{
			base.ShowMenu();
			TutorialManager.Instance().CheckTutorialEndlessMode();
			InputManager.Instance().AddBackFunction(new CallableAction(this.SlideToReadyMenu));
			this.Init();
		}
		void Init()
		{
			EnemyManager enemyManager  =  EnemyManager.Instance();
			int i = 0;
			leftBtn.releaseFunc = new CallableAction(Left);
			rightBtn.releaseFunc = new CallableAction(Right);
			backBtn.releaseFunc = new CallableAction(SlideToReadyMenu);
			// After a swipe, AfterScrolling copies the list's index back into index.
			scrollingList.afterSetIndexFunc = new CallableAction(this.AfterScrolling);
			Level level  =  null;
			int missionNum  =  0;
			latestLevel = 0;
			// Leaves latestLevel at the highest unlocked index among the level points, since i
			// only grows. With levels 0..12 unlocked it becomes 12; with only level 0 unlocked it
			// stays 0.
			for (i = 0; i < levelPoints.Length; i++)
				if (latestLevel < i && enemyManager.GetStoryLevelUnlocked(i))
					latestLevel = i;
			for (i = 0; i < levelPoints.Length; i++)
			{
				level = enemyManager.GetStoryLevel(i);
				missionNum = level.GetMissionCompleteNum();
				this.SetLevelPoint(i, levelPoints[i], enemyManager.GetStoryLevelUnlocked(i), level);
			}
			// Opens on the current level's chapter. When that chapter is -1, it opens on the
			// chapter holding the latest level, so 23 / 10 gives chapter 2.
			index = EnemyManager.Instance().GetCurLevelChapter();
			if (index == -1)
				index = latestLevel / LEVEL_NUM;
			// Marks a new stage when level 20, the first level of chapter 2, is now the latest but
			// was locked in the previous snapshot. This check must run before the snapshot is
			// refreshed below.
			if (latestLevel == 20 && !levelStatus[latestLevel])
				isNewStage = true;
			// These tutorial stages always open on chapter 0.
			if (TutorialManager.Instance().InTutorial(TutorialStage.Departure) || TutorialManager.Instance().InTutorial(TutorialStage.UnlockEndless) || TutorialManager.Instance().InTutorial(TutorialStage.SelectNewCat))
				index = 0;
			for (i = 0; i < levelStatus.Length; i++)
				levelStatus[i] = enemyManager.GetStoryLevelUnlocked(i);
			for (i = 0; i < endlessLevelPoints.Length; i++)
			{
				level = enemyManager.GetEndlessLevel(i);
				// Endless point i opens once the last story level of chapter i is finished: i = 0
				// checks level 9 and i = 1 checks level 19.
				this.SetEndlessLevelPoint(endlessLevelPoints[i], enemyManager.GetStoryLevelFinished((i + 1) * LEVEL_NUM - 1), i);
			}
			// RefreshMenu sets the title first; UpdateIndex then clamps, scrolls and refreshes
			// again with the clamped chapter.
			this.RefreshMenu();
			this.UpdateIndex();
			if (this.isNewStage)
				this.textNew.gameObject.SetActive(true);
		}
		public virtual void Left()
		{
			// Stepping below 0 is clamped back to 0 by UpdateIndex.
			index--;
			AudioManager.Instance().PlaySound(AudioManager.Instance().menuPush);
			this.UpdateIndex();
		}
		public virtual void Right()
		{
			index++;
			AudioManager.Instance().PlaySound(AudioManager.Instance().menuPush);
			this.UpdateIndex();
			// Moving right hides the NEW label shown for a newly reached stage.
			this.textNew.gameObject.SetActive(false);
			this.isNewStage = false;
		}
		public virtual void SlideToReadyMenu()
		{
			SlideTo(MenuSystem.Instance().readyMenu);
		}
		void RefreshMenu()
		{
			// The title key is built from the 1-based chapter, so index 0 loads CHAPTER1 from the
			// Menu table.
			titleText.text = Language.Get(string.Format("CHAPTER{0}", index + 1), "Menu");
			// Hides whichever arrow would leave the chapter range at either end.
			if (index == FIRST_CHAPTER)
			{
				leftBtn.gameObject.SetActive(false);
				rightBtn.gameObject.SetActive(true);
			} else
				if (index == LAST_CHAPTER)
				{
					leftBtn.gameObject.SetActive(true);
					rightBtn.gameObject.SetActive(false);
				} else
				{
					leftBtn.gameObject.SetActive(true);
					rightBtn.gameObject.SetActive(true);
				}
		}
		void UpdateIndex()
		{
			// Keeps index within the three chapters before the list scrolls.
			index = Mathf.Clamp(index, 0, 2);
			this.scrollingList.MoveToIndex(index);
			this.RefreshMenu();
		}
		void SetLevelPoint(int _levelIndex, LevelPoint _levelPoint, bool _active, Level _level)
		{
			MenuSpriteManager menuSpriteManager  =  MenuSpriteManager.Instance();
			int i = 0;
			// Unlocked points get a ready-panel callback, stars and cyan lines. Locked points lose
			// their callback, so taps do nothing, and turn gray.
			if (_active)
			{
				_levelPoint.btn.releaseFunc = this.GetStoryReadyPanelFunc(_level);
				for (i = 0; i < _levelPoint.stars.Length; i++)
				{
					_levelPoint.stars[i].gameObject.SetActive(true);
					// Star i is lit when mission i is clear, so the level needs at least as many
					// missions as the point has stars.
					if (_level.missionList[i].IsClear())
						menuSpriteManager.SetSprite(_levelPoint.stars[i], "Level_Star_2");
					else
						menuSpriteManager.SetSprite(_levelPoint.stars[i], "Level_Star_1");
				}
				for (i = 0; i < _levelPoint.linePoint.Length; i++)
					_levelPoint.linePoint[i].color = COLOR_CYAN;
				// The latest unlocked level is highlighted with its own point sprite and a red
				// number.
				if (_levelIndex == latestLevel)
				{
					menuSpriteManager.SetSprite(_levelPoint.point, "Level_Point_4");
					_levelPoint.levelNum.topColor = COLOR_RED;
					_levelPoint.levelNum.botColor = COLOR_RED;
				} else
				{
					menuSpriteManager.SetSprite(_levelPoint.point, "Level_Point_2");
					_levelPoint.levelNum.topColor = COLOR_DARK_CYAN;
					_levelPoint.levelNum.botColor = COLOR_DARK_CYAN;
				}
			} else
			{
				_levelPoint.btn.releaseFunc = null;
				for (i = 0; i < _levelPoint.stars.Length; i++)
					_levelPoint.stars[i].gameObject.SetActive(false);
				for (i = 0; i < _levelPoint.linePoint.Length; i++)
					_levelPoint.linePoint[i].color = COLOR_GRAY;
				menuSpriteManager.SetSprite(_levelPoint.point, "Level_Point_1");
				_levelPoint.levelNum.topColor = COLOR_GRAY;
				_levelPoint.levelNum.botColor = COLOR_GRAY;
			}
		}
		Boo.Lang.ICallable GetStoryReadyPanelFunc(Level _level)
		{
			StoryModeMenu.StoryLevelClosure closure  =  new StoryModeMenu.StoryLevelClosure();
			closure.level = _level;
			// Each callback gets its own closure, so it opens the level it was built for.
			return new CallableAction(new StoryModeMenu.StoryLevelInvoker(closure).Invoke);
		}
		void SetEndlessLevelPoint(LevelPoint _levelPoint, bool _active, int _levelIndex)
		{
			MenuSpriteManager menuSpriteManager  =  MenuSpriteManager.Instance();
			int i = 0;
			if (_active)
			{
				// Active endless points open the ready panel for endless stage _levelIndex and
				// turn purple; inactive ones lose their callback and turn gray.
				_levelPoint.btn.releaseFunc = this.GetEndlessReadyPanelFunc(_levelIndex);
				menuSpriteManager.SetSprite(_levelPoint.point, "Level_EndlessPoint_2");
				_levelPoint.levelSprite.color = COLOR_PURPLE;
			} else
			{
				_levelPoint.btn.releaseFunc = null;
				menuSpriteManager.SetSprite(_levelPoint.point, "Level_EndlessPoint_1");
				_levelPoint.levelSprite.color = COLOR_GRAY;
			}
		}
		Boo.Lang.ICallable GetEndlessReadyPanelFunc(int _levelIndex)
		{
			StoryModeMenu.EndlessLevelClosure closure  =  new StoryModeMenu.EndlessLevelClosure();
			closure.levelIndex = _levelIndex;
			return new CallableAction(new StoryModeMenu.EndlessLevelInvoker(closure).Invoke);
		}
		void AfterScrolling()
		{
			// Syncs index with the list after a swipe and updates the title and arrows without
			// scrolling again.
			index = scrollingList.GetIndex();
			this.RefreshMenu();
		}
		[System.Serializable]
		internal class StoryLevelClosure
		{
			internal Level level;
			public StoryLevelClosure()
			{
			}
		}

		[System.Serializable]
		internal class EndlessLevelClosure
		{
			internal int levelIndex;
			public EndlessLevelClosure()
			{
			}
		}

		[System.Serializable]
		internal class StoryLevelInvoker
		{
			internal StoryModeMenu.StoryLevelClosure closure;
			public StoryLevelInvoker(StoryModeMenu.StoryLevelClosure levelClosure)
			{
				closure = levelClosure;
			}
			public void Invoke()
			{
				StoryModeReadyPanel readyPanel = MenuSystem.Instance().storyModeReadyPanel;
				readyPanel.SetLevel(this.closure.level);
				readyPanel.ShowMenu();
				// In these tutorial stages, tapping a level logs an analytics event and advances
				// the tutorial.
				if (TutorialManager.Instance().InTutorial(TutorialStage.Departure) || TutorialManager.Instance().InTutorial(TutorialStage.SelectNewCat))
				{
					Stats.Analytics.LogEvent("TapLevelOneInTutorial");
					TutorialManager.Instance().curTutorial.NextStage();
				}
			}
		}

		[System.Serializable]
		internal class EndlessLevelInvoker
		{
			internal StoryModeMenu.EndlessLevelClosure closure;
			public EndlessLevelInvoker(StoryModeMenu.EndlessLevelClosure levelClosure)
			{
				closure = levelClosure;
			}
			public void Invoke()
			{
				// Stores the chosen endless stage and saves it before the ready panel opens.
				Database.Instance().SetCurStage(this.closure.levelIndex);
				Database.Instance().Save();
				MenuSystem.Instance().readyPanel.ShowMenu();
			}
		}
}
