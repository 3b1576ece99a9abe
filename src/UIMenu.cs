/*
 * Handles menu button events and forwards them to a GameManager, which is looked up in the scene
 * at Start when none is assigned. CurrentMode reads manager.curMode and redraws the four mode
 * buttons, widening the current one and giving it the highlighted sprite. StartLevelPressed stores
 * the chosen mode under the PlayerPrefs key "GameMode" before telling the manager to enter play
 * and switch to that mode.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 负责菜单界面信息。该类基本上都用于绑定UI事件。
/// </summary>
public class UIMenu : MonoBehaviour {
	/// <summary>
	/// 游戏管理器，负责消息转发
	/// </summary>
	public GameManager manager;

	//用于游戏模式选择的四个游戏框体
	public GameObject practice, wind, memory, time;
	//分别指向对应的坐标
	public GameObject practicePosition, windPosition, memoryPosition, timePosition;
	//游戏框体涉及的图片
	public Sprite[] normalModeSprite, currentModeSprite;

	void Start () {
		//如果没有设置GameManager，即自动进行查找
		if (manager == null) {
			// FindObjectOfType returns the first active GameManager in the loaded scenes, or null
			// if there is none.
			manager = FindObjectOfType<GameManager>();
		}
	}
	/// <summary>
	/// Currents the mode.负责重绘游戏模式选择界面
	/// </summary>
	public void CurrentMode() {
		// The current mode's button becomes 271 wide with its currentModeSprite, and the others
		// are 212 wide with normalModeSprite, all 54 high. Both arrays are indexed by button: 0
		// practice, 1 time, 2 wind, 3 memory. A curMode outside these four cases leaves the
		// buttons as they were.
		switch (manager.curMode) {
		case GameMode.classic:
			// Classic mode is shown on the practice button, index 0.
			practice.GetComponent<RectTransform>().sizeDelta = new Vector2(271f, 54f);
			practice.GetComponent<Image>().sprite = currentModeSprite[0];

			time.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			time.GetComponent<Image>().sprite = normalModeSprite[1];

			wind.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			wind.GetComponent<Image>().sprite = normalModeSprite[2];

			memory.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			memory.GetComponent<Image>().sprite = normalModeSprite[3];
			break;
		case GameMode.memoryMode:
			practice.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			practice.GetComponent<Image>().sprite = normalModeSprite[0];
			
			time.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			time.GetComponent<Image>().sprite = normalModeSprite[1];
			
			wind.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			wind.GetComponent<Image>().sprite = normalModeSprite[2];
			
			memory.GetComponent<RectTransform>().sizeDelta = new Vector2(271f, 54f);
			memory.GetComponent<Image>().sprite = currentModeSprite[3];
			break;
		case GameMode.timeMode:
			practice.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			practice.GetComponent<Image>().sprite = normalModeSprite[0];
			
			time.GetComponent<RectTransform>().sizeDelta = new Vector2(271f, 54f);
			time.GetComponent<Image>().sprite = currentModeSprite[1];
			
			wind.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			wind.GetComponent<Image>().sprite = normalModeSprite[2];
			
			memory.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			memory.GetComponent<Image>().sprite = normalModeSprite[3];
			break;
		case GameMode.windMode:
			practice.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			practice.GetComponent<Image>().sprite = normalModeSprite[0];
			
			time.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			time.GetComponent<Image>().sprite = normalModeSprite[1];
			
			wind.GetComponent<RectTransform>().sizeDelta = new Vector2(271f, 54f);
			wind.GetComponent<Image>().sprite = currentModeSprite[2];
			
			memory.GetComponent<RectTransform>().sizeDelta = new Vector2(212f, 54f);
			memory.GetComponent<Image>().sprite = normalModeSprite[3];
			break;
		}
	}

	/// <summary>
	/// 广播重新加载游戏事件
	/// </summary>
	public void ReloadPressed() {
		// Only forwards the press to the manager.
		manager.Reload();
	}
	/// <summary>
	/// 当菜单按钮被按下
	/// </summary>
	public void MenuPressed() {
		manager.ShowMenu();
	}
	/// <summary>
	/// 当选择游戏模式界面的按钮被按下，开始相应游戏模式，并保存。
	/// </summary>
	/// <param name="index">Index.</param>
	public void StartLevelPressed(int index) {
		// Button index 0 maps to classic, 1 to timeMode, 2 to windMode and 3 to memoryMode,
		// matching the button order used in CurrentMode; any other index is ignored.
		switch (index) {
		case 0:
			PlayerPrefs.SetInt ("GameMode", (int)GameMode.classic);
			// The mode is stored as its enum integer, so reordering GameMode changes what a saved
			// value means; Save writes it to storage right away rather than waiting for the app to
			// quit.
			PlayerPrefs.Save ();
			// In each case, play state is switched on before SwitchGameMode sets the new mode.
			manager.SwitchGameState (true);
			manager.SwitchGameMode (GameMode.classic);
			break;
		case 1:
			PlayerPrefs.SetInt ("GameMode", (int)GameMode.timeMode);
			PlayerPrefs.Save ();
			manager.SwitchGameState (true);
			manager.SwitchGameMode (GameMode.timeMode);
			break;
		case 2:
			PlayerPrefs.SetInt ("GameMode", (int)GameMode.windMode);
			PlayerPrefs.Save ();
			manager.SwitchGameState (true);
			manager.SwitchGameMode (GameMode.windMode);
			break;
		case 3:
			PlayerPrefs.SetInt ("GameMode", (int)GameMode.memoryMode);
			PlayerPrefs.Save ();
			manager.SwitchGameState (true);
			manager.SwitchGameMode (GameMode.memoryMode);
			break;
		}
	}
	/// <summary>
	/// 当分享按钮被按下。目前不执行任何操作
	/// </summary>
	public void SharePressed() {
	}
}
