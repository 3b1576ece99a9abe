/*
 * Shows an integer in four Text fields, right-aligned with blank leading fields, starting from
 * defaultValue when the component starts; values of 10000 or more show as 9999.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 显示计时器
/// </summary>
public class TextContainer : MonoBehaviour {
	/// <summary>
	/// 分别对应四位数显示界面
	/// </summary>
	public Text char1, char2, char3, char4;

	/// <summary>
	/// 初始值
	/// </summary>
	public int defaultValue;
	/// <summary>
	/// 开始钩子
	/// </summary>
	void Start () {
		SetInt(defaultValue);
	}
	/// <summary>
	/// 外部入口，设定需要显示的数
	/// </summary>
	/// <param name="_val">Value.</param>
	public void SetInt(int _val) {
		// Digits come from integer division and remainder: for 472, char2 to char4 get 4, 7 and 2,
		// and char1 is blank. A negative value also falls into this branch and is written whole
		// into char4.
		if (_val < 10) {
			char1.text = string.Empty;
			char2.text = string.Empty;
			char3.text = string.Empty;
			char4.text = _val.ToString();
		} else if (_val < 100) {
			char1.text = string.Empty;
			char2.text = string.Empty;
			char3.text = (_val/10).ToString();
			char4.text = (_val%10).ToString();
		} else if (_val < 1000) {
			char1.text = string.Empty;
			char2.text = (_val/100).ToString();
			char3.text = (_val%100/10).ToString();
			char4.text = (_val%10).ToString();
		} else if (_val < 10000) {
			char1.text = (_val/1000).ToString();
			char2.text = (_val%1000/100).ToString();
			char3.text = (_val%100/10).ToString();
			char4.text = (_val%10).ToString();
		} else {
			char1.text = "9";
			char2.text = "9";
			char3.text = "9";
			char4.text = "9";
		}
	}
}
