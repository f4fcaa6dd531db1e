/*
 * Tracks a tree whose level rises as IQ passes per-level thresholds from the hang-up settings,
 * where IQ is summed from cleared stages; it also holds each level's gift state, extra-stage
 * groups, element unlocks and outfit data. Initialize waits for GameManager to be ready, and
 * InitData builds defaults and overlays saved values. Only then is the first-clear handler
 * subscribed and OnHangupManagerReady raised. A first clear may unlock an element, raise the tree
 * or open the next extra stage, and each change is saved and announced.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

using UniRx;

using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ExtraLevelInfos {
	public List<LevelInfo> levelInfos;
}

public static class HangupManager_New {
	/// <summary>
	/// Index into levelUpDatas; level 0 is where the tree starts.
	/// </summary>
	private static int currentTreeLevel = 0;

	public static List<TrunkData> trunkDatas = new List<TrunkData>();
	/// <summary>
	/// One entry per tree level: 0 not reached, 1 reached with its gift waiting, 2 gift taken.
	/// </summary>
	public static List<int> trunkDataState = new List<int>();
	/// <summary>
	/// One row per odd tree level, six stages each by default: 0 locked, 1 open, 2 cleared.
	/// </summary>
	public static List<List<int>> ExtraLevelDataState = new List<List<int>>();

	/// <summary>
	/// One entry per stage index: 0 locked, 1 unlocked on first clear, 2 after OpenElement.
	/// </summary>
	public static List<int> elementState = new List<int>();
	public static Dictionary<string, ElementDressData> dictElementDressData = new Dictionary<string, ElementDressData>();

	public static Subject<Unit> OnTreeLevelUp = new Subject<Unit>();
	public static Subject<Unit> OnElementUnlock = new Subject<Unit>();
	public static Subject<Unit> OnHangupManagerReady = new Subject<Unit>();

	/// <summary>
	/// 保存下来的主树等级的数据
	/// </summary>
	private const string SAVE_HANGUP_TREELEVEL = "save_hangup_treelevel";
	private const string SAVE_HANGUP_TRUNKDATA = "save_hangup_trunkdata";
	private const string SAVE_HANGUP_ELEMENTDATA = "save_hangup_elementdata";
	private const string SAVE_HANGUP_EXTRALEVELDATA = "save_hangup_extraleveldata";
	/// <summary>
	/// 是否首次进入挂机界面
	/// </summary>
	private const string SAVE_HANGUP_FIRSTIN = "save_hangup_firstin";
	/// <summary>
	/// 元素图鉴解锁状态
	/// </summary>
	private const string SAVE_HANGUP_DRESSDATA = "save_hangup_dressdata";
	/// <summary>
	/// 保存一下是否有新的装扮可查看
	/// </summary>
	private const string SAVE_HAVENEWDRESS = "save_havenewdress";

	/// <summary>
	/// Rebuilt from settings on every read; entry i is the IQ needed to reach level i.
	/// </summary>
	private static int[] treeLevelUpIQ => GameManager.hangUpSetting.levelUpDatas.Select(a => a.IQToThisLevel).ToArray();

	/// <summary>
	/// Clamped, so at the last level it equals currentTreeLevel: with 5 levels and current level 4,
	/// clamp(5, 0, 4) gives 4.
	/// </summary>
	private static int nextTreeLevel => Mathf.Clamp(currentTreeLevel + 1, 0, treeLevelUpIQ.Length - 1);
	public static int CurrentTreeLevel => currentTreeLevel;
	public static bool FirstIn => SaveHandler.GetSystemData<bool>(SAVE_HANGUP_FIRSTIN, true);
	public static bool HaveNewDress {
		get => SaveHandler.GetSystemData<bool>(SAVE_HAVENEWDRESS, true);
		set => SaveHandler.SetSystemData<bool>(SAVE_HAVENEWDRESS, value, true);
	}
	/// <summary>
	/// Only stages with a clear state above 1 count; an open stage (state 1) gives no
	/// IQ.
	/// </summary>
	public static int IQ {
		get {
			int currentIQ = 0;
			for(int nLevelIndex = 0; nLevelIndex < GameManager.TotalLevelCount; nLevelIndex++) {
				if(GameManager.CurrentLevelClearState[nLevelIndex] > 1) {
					currentIQ += GameManager.GetLevelInfo(nLevelIndex).IQ;
				}
			}

			return currentIQ;
		}
	}

	public static int IQToTreeLevelUp {
		get {
			// With a next threshold of 30 and IQ 22 this gives 8; a negative gap becomes 0.
			int IQToUp = treeLevelUpIQ[nextTreeLevel] - IQ;
			return IQToUp >= 0 ? IQToUp : 0;
		}
	}

	public static float PercentDefeat {
		get {
			float maxIQ = 0;

			for(int i = 0; i < GameManager.TotalLevelCount; i++) {
				maxIQ += GameManager.GetLevelInfo(i).IQ;
			}

			// The 0.7 power lifts small ratios: half of the maximum IQ gives about 0.62.
			return Mathf.Pow((float)IQ / maxIQ, 0.7f);
		}
	}

	/// <summary>
	/// At the top level both thresholds are the same, and the bar is full.
	/// </summary>
	public static float PercentIQToLevelUp => nextTreeLevel == currentTreeLevel ? 1f : (float)(IQ - treeLevelUpIQ[currentTreeLevel]) / (treeLevelUpIQ[nextTreeLevel] - treeLevelUpIQ[currentTreeLevel]);

	public static string CurTitile => GameManager.hangUpSetting.levelUpDatas[currentTreeLevel].PlayerTitle.MLT.Text;
	public static Sprite CurPlayerSprite => GameManager.hangUpSetting.levelUpDatas[currentTreeLevel].PlayerSprite;
	public static Sprite CurPlayerHeadSprite => GameManager.hangUpSetting.levelUpDatas[currentTreeLevel].PlayerHeadSprite;

	/// <summary>
	/// True while any reached level still has its gift waiting.
	/// </summary>
	public static bool CanGetGift => trunkDataState.Where(a => a == 1).Count() > 0 ? true : false;

	/// <summary>
	/// Set when the level-up notice is confirmed; cleared on leaving the hang-up scene or taking a
	/// gift.
	/// </summary>
	public static bool IsMoveToTop { get; private set; } = false;

	public static void Initialize() {
		// Everything waits for GameManager, and the clear handler is subscribed after InitData so
		// its lists already exist.
		GameManager.OnGameManagerReady.Subscribe(_ => {
			InitData();

			GameManager.OnLevelFirstClear.Subscribe(n => {
				if(GameManager.CurrentExtraLevel != null) {
					// Read before the write below, so the last-stage reward fires only when that
					// stage goes from open to cleared.
					int stateBefore = ExtraLevelDataState[GameManager.CurrentExtraLevel[0]][GameManager.CurrentExtraLevel[1]];
					if(ExtraLevelDataState[GameManager.CurrentExtraLevel[0]][GameManager.CurrentExtraLevel[1]] != 2) {
						GameManager.TreasureCounter++;
					}
					ExtraLevelDataState[GameManager.CurrentExtraLevel[0]][GameManager.CurrentExtraLevel[1]] = 2;

					// Opens the next stage in the group if still locked; the row length is taken
					// from row 0.
					if(GameManager.CurrentExtraLevel[1] + 1 < ExtraLevelDataState[0].Count && ExtraLevelDataState[GameManager.CurrentExtraLevel[0]][GameManager.CurrentExtraLevel[1] + 1] < 1) {
						ExtraLevelDataState[GameManager.CurrentExtraLevel[0]][GameManager.CurrentExtraLevel[1] + 1] = 1;
					}
					else if(GameManager.CurrentExtraLevel[1] + 1 >= ExtraLevelDataState[0].Count && stateBefore == 1) {
						GameAnalysis.SendEvent(string.Format("第{0}层特殊关卡通关", GameManager.CurrentExtraLevel[0] + 1));
						GameManager.ShowGetKeyPanel(2);
					}

					SaveHandler.SetSystemData(SAVE_HANGUP_EXTRALEVELDATA, ExtraLevelDataState, true);
				}
				else {
					if(elementState[n] == 0 && GameManager.CurrentLevelInfo.HasElement) {
						UnlockElement(n);
					}

					// Stage index 0 never triggers a level-up check.
					if(currentTreeLevel < treeLevelUpIQ.Length && n > 0) {
						// The state-0 check stops a level already reached from being raised again;
						// at the top level nextTreeLevel equals the current level, so this never
						// passes.
						if(IQ >= treeLevelUpIQ[nextTreeLevel] && trunkDataState[nextTreeLevel] == 0) {
							int nAdd = 1;
							// Counts further thresholds also passed, so one clear can skip levels:
							// with thresholds 0, 10, 20, 40, level 0 and IQ 25, nAdd ends at 2 and
							// the tree reaches level 2.
							for(int i = nextTreeLevel + 1; i < treeLevelUpIQ.Length; i++) {
								if(IQ >= treeLevelUpIQ[i]) {
									nAdd++;
								}
								else {
									break;
								}
							}

							TreeLevelUp(nAdd, true);
						}
					}
				}
			});
			GameManager.OnLeaveHangupScene.Subscribe(n => IsMoveToTop = false);

			OnHangupManagerReady.OnNext(Unit.Default);
		});
	}

	private static void InitData() {
		// Builds defaults from the settings and the current clear states; the saved values are
		// applied afterwards.
		for(int i = 0; i < treeLevelUpIQ.Length; i++) {
			TrunkData trunkData = new TrunkData();
			trunkData.TreeLevel = i;

			List<Gift> gifts = new List<Gift>();
			Gift gift = null;
			// Even levels give a key; odd levels give an extra-stage group whose index i / 2
			// matches its row, since rows are added in the same order: level 1 gives group 0,
			// level 3 gives group 1.
			if(i % 2 == 0) {
				gift = new Gift(GiftType.Key, -1);
			}
			else {
				gift = new Gift(GiftType.ExtraLevel, i / 2);

				// First stage open, the other five locked.
				ExtraLevelDataState.Add(new List<int> { 1, 0, 0, 0, 0, 0 });
			}
			gifts.Add(gift);
			trunkData.gifts = gifts;

			trunkDatas.Add(trunkData);
			trunkDataState.Add(IQ < treeLevelUpIQ[i] ? 0 : 1);
			// Level 0's threshold never adds to currentTreeLevel; each later threshold at or below
			// IQ adds one.
			if(IQ >= treeLevelUpIQ[i] && i > 0) {
				currentTreeLevel++;
			}
		}

		// Stages already cleared start with their element unlocked.
		elementState = GameManager.CurrentLevelClearState.Select(a => a > 1 ? 1 : 0).ToList();

		foreach(var item in GameManager.hangUpSetting.elementDressDataSettings) {
			ElementDressData newElementDress = new ElementDressData();
			newElementDress.elementName = item.name;
			newElementDress.bElementUnlock = false;
			if(item.LevelInfo != null) {
				// Here any nonzero clear state counts, so an open stage's element is already
				// marked unlocked.
				newElementDress.bElementUnlock = GameManager.CurrentLevelClearState[GameManager.GetLevelIndex(item.LevelInfo)] > 0;
			}
			foreach(var dressSetting in item.dressDataSettings) {
				DressData dressData = new DressData();
				dressData.bUnlock = dressSetting.bUnlock;
				dressData.bUsing = dressSetting.bUsing;

				newElementDress.listDressData.Add(dressData);
			}
			dictElementDressData.Add(newElementDress.elementName, newElementDress);
		}

		// Saved values replace the defaults built above. A saved list shorter than its defaults (tree
		// levels, stages, elements or outfits added to the settings since) keeps the defaults past
		// its end; a tree level added that way starts not reached.
		currentTreeLevel = SaveHandler.GetSystemData(SAVE_HANGUP_TREELEVEL, currentTreeLevel);
		trunkDataState = AddMissing(SaveHandler.GetSystemData(SAVE_HANGUP_TRUNKDATA, trunkDataState), trunkDataState.Select(a => 0).ToList());
		elementState = AddMissing(SaveHandler.GetSystemData(SAVE_HANGUP_ELEMENTDATA, elementState), elementState);
		ExtraLevelDataState = AddMissing(SaveHandler.GetSystemData(SAVE_HANGUP_EXTRALEVELDATA, ExtraLevelDataState), ExtraLevelDataState);

		// Kept so that elements missing from the save are added whole and saved elements get any
		// newer outfits appended.
		var defaultDressData = dictElementDressData;
		dictElementDressData = SaveHandler.GetSystemData(SAVE_HANGUP_DRESSDATA, dictElementDressData);
		foreach(var item in defaultDressData) {
			if(!dictElementDressData.ContainsKey(item.Key)) {
				dictElementDressData.Add(item.Key, item.Value);
			}
			AddMissing(dictElementDressData[item.Key].listDressData, item.Value.listDressData);
		}
	}

	/// <summary>
	/// Appends the defaults from index saved.Count onward and returns the same list: saved 3,
	/// defaults 5 appends defaults[3] and defaults[4]; a saved list of equal or greater length is
	/// unchanged.
	/// </summary>
	private static List<T> AddMissing<T>(List<T> saved, List<T> defaults) {
		saved.AddRange(defaults.Skip(saved.Count));
		return saved;
	}

	private static void TreeLevelUp(int nAddLevel, bool bShowNoticePanel) {
		// Raises the level nAddLevel times, marking each reached level's gift as waiting, and
		// writes both values before one ApplyChangesToDatabase.
		if(nAddLevel <= 0) { return; }

		for(int i = 0; i < nAddLevel; i++) {
			currentTreeLevel++;
			trunkDataState[currentTreeLevel] = 1;
		}

		SaveHandler.SetSystemData(SAVE_HANGUP_TREELEVEL, currentTreeLevel, false);
		SaveHandler.SetSystemData(SAVE_HANGUP_TRUNKDATA, trunkDataState, false);
		SaveHandler.ApplyChangesToDatabase();

		if(bShowNoticePanel) {
			MessageBroker.Default.Publish<ShowLevelUpNoticeMessage>(new ShowLevelUpNoticeMessage() {
				Message = null,
				ConfirmAction = () => {
					// Flag is set before the scene is entered.
					IsMoveToTop = true;
					GameManager.EnterHangupScene();
				},
			});
		}

		// Raised after saving, whether or not the notice is shown.
		OnTreeLevelUp.OnNext(Unit.Default);
	}

	private static void UnlockElement(int levelIndex) {
		// Saves the unlock, unlocks the outfit entry of the element whose setting points to this
		// stage's LevelInfo, then either shows the first-visit notice or raises OnElementUnlock.
		elementState[levelIndex] = 1;
		SaveHandler.SetSystemData(SAVE_HANGUP_ELEMENTDATA, elementState, true);

		LevelInfo levelInfo = GameManager.GetLevelInfo(levelIndex);
		ElementDressDataSetting elementDressDataSetting = GameManager.hangUpSetting.elementDressDataSettings.FirstOrDefault(a => a.LevelInfo == levelInfo);
		if(elementDressDataSetting != null) {
			UnlockElementDress(elementDressDataSetting.name);
		}

		// FirstIn is cleared only when that notice is confirmed, so it reappears on later unlocks
		// until then.
		if(FirstIn) {
			MessageBroker.Default.Publish<ShowFirstGoParkNoticeMessage>(new ShowFirstGoParkNoticeMessage() {
				ConfirmAction = () => {
					SaveHandler.SetSystemData(SAVE_HANGUP_FIRSTIN, false, true);
					GameManager.EnterHangupScene();
				},
			});
		}
		else {
			OnElementUnlock.OnNext(Unit.Default);
		}
	}

	/// <summary>
	/// 仅修改数据，并不会刷新界面显示
	/// </summary>
	/// <param name="levelIndex">Level index.</param>
	public static void OpenElement(int levelIndex) {
		elementState[levelIndex] = 2;
		SaveHandler.SetSystemData(SAVE_HANGUP_ELEMENTDATA, elementState, false);
		SaveHandler.ApplyChangesToDatabase();
	}

	/// <summary>
	/// The gift is marked taken and saved before its panel is shown; only gifts[0] is used.
	/// </summary>
	public static void GetTreeGift(TrunkData trunkData) {
		IsMoveToTop = false;
		trunkDataState[trunkData.TreeLevel] = 2;
		SaveHandler.SetSystemData(SAVE_HANGUP_TRUNKDATA, trunkDataState, false);
		SaveHandler.ApplyChangesToDatabase();

		switch(trunkData.gifts[0].giftType) {
			case GiftType.ExtraLevel:
				MessageBroker.Default.Publish<ShowExtraLevelSelectMsg>(new ShowExtraLevelSelectMsg() {
					ExtraTrunkIndex = trunkData.gifts[0].nExtraTrunkIndex,
				});
				break;
			case GiftType.Key:
				GameManager.ShowGetKeyPanel(1);
				break;
		}
	}

	public static void UnlockDress(string ElementName, int dressIndex) {
		// Marked new as well; UseDress clears that mark.
		dictElementDressData[ElementName].listDressData[dressIndex].bUnlock = true;
		dictElementDressData[ElementName].listDressData[dressIndex].bNew = true;
		SaveHandler.SetSystemData(SAVE_HANGUP_DRESSDATA, dictElementDressData, true);

		MessageBroker.Default.Publish(new UpdateDressMsg());
	}
	public static void UseDress(string ElementName, int dressIndex) {
		// Only one outfit per element is in use at a time.
		foreach(var item in dictElementDressData[ElementName].listDressData) {
			item.bUsing = false;
		}
		var dress = dictElementDressData[ElementName].listDressData[dressIndex];
		dress.bUsing = true;
		dress.bNew = false;

		SaveHandler.SetSystemData(SAVE_HANGUP_DRESSDATA, dictElementDressData, true);

		MessageBroker.Default.Publish(new UpdateDressMsg());
	}
	public static void UnlockElementDress(string ElementName) {
		HaveNewDress = true;
		dictElementDressData[ElementName].bElementUnlock = true;
		SaveHandler.SetSystemData(SAVE_HANGUP_DRESSDATA, dictElementDressData, true);

		MessageBroker.Default.Publish(new UpdateDressMsg());
	}
}

/// <summary>
/// One per tree level; InitData gives each a single gift.
/// </summary>
public class TrunkData {
	public int TreeLevel;
	public List<Gift> gifts;
}

public class Gift {
	public GiftType giftType;
	/// <summary>
	/// -1 for key gifts, otherwise the extra-stage group index.
	/// </summary>
	public int nExtraTrunkIndex;

	public Gift(GiftType giftType,int nExtraTrunkIndex) {
		this.giftType = giftType;
		this.nExtraTrunkIndex = nExtraTrunkIndex;
	}
}

/// <summary>
/// Published after every outfit change.
/// </summary>
public class UpdateDressMsg { }
