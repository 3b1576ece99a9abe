/*
 * Draws an integer with up to four digit sprites: each digit d gets sprite chars[d], and unused
 * slots are hidden by setting their Image alpha to zero. When inEnd is false, digits are packed
 * from char1 on the left. When inEnd is true, they are packed toward char4 on the right. If
 * inCenter is also set, the whole object moves in x so that one or two shown digits sit over
 * centerSocket. SetInteger chooses the layout and visibility, and SetChar writes one slot's
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 计时器的图形化
/// </summary>
public class TimerConverter : MonoBehaviour {

	/// <summary>
	///数字对应图片
	/// </summary>
	public Sprite[] chars;

	/// <summary>
	/// 分别对应四位数显示界面
	/// </summary>
	public Image char1, char2, char3, char4;
	/// <summary>
	/// 测试初始值
	/// </summary>
	public int startNumber;

	/// <summary>
	/// 是否为结尾界面，结尾界面内容为宽度
	/// </summary>
	public bool inEnd;
	/// <summary>
	/// 是否居中
	/// </summary>
	public bool inCenter;
	/// <summary>
	/// 居中目标点
	/// </summary>
	public Transform centerSocket;

	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// 外部入口
	/// </summary>
	/// <param name="_value">Value.</param>
	public void SetInteger (int _value) {

		//如果在游戏结尾，则需要考虑对齐
		if (inEnd) {
			//如果需要考虑居中
			if (inCenter) {
				//控制透明
				Color tempC = Color.white;
				// tempC is white with zero alpha, so a hidden slot keeps its Image but draws
				// nothing.
				tempC.a = 0;

				if (_value < 10) {
					//各位作特殊处理
					char4.color = Color.white;
					SetChar (_value, 4);
					char2.color = tempC;
					char3.color = tempC;
					char1.color = tempC;
					//计算改变原点的偏移量，使得为中心对齐
					float myShift = char4.transform.position.x - centerSocket.transform.position.x;
					// myShift is how far char4 lies right of centerSocket, and subtracting it
					// lands char4 on the socket; for example, char4 at x=5 and the socket at x=2
					// move the object left by 3.
					transform.position = new Vector3 (
						transform.position.x - myShift,
						transform.position.y,
						transform.position.z
					);
				} else if (_value < 100) {
					char3.color = Color.white;
					char4.color = Color.white;
					SetChar (_value % 10, 4);
					SetChar (_value / 10, 3);
					char1.color = tempC;
					char2.color = tempC;
					// With two digits the target is the midpoint of char3 and char4, so the pair
					// as a whole is centred on centerSocket.
					float myShift = 
						(
						(char3.transform.position.x + char4.transform.position.x) / 2
						)
						- centerSocket.transform.position.x;
					transform.position = new Vector3 (
						transform.position.x - myShift,
						transform.position.y,
						transform.position.z
					);
				} else if (_value < 1000) {
					// Three- and four-digit values are drawn without moving the object, so no
					// centring is applied to them.
					char2.color = Color.white;
					char3.color = Color.white;
					char4.color = Color.white;
					SetChar (_value % 10, 4);
					SetChar (_value % 100 / 10, 3);
					SetChar (_value / 100, 2);
					char1.color = tempC;
				} else {
					char1.color = Color.white;
					char2.color = Color.white;
					char3.color = Color.white;
					char4.color = Color.white;
					// Slots are filled ones, tens, hundreds, then thousands; for 2048, char1 to
					// char4 get chars[2], chars[0], chars[4] and chars[8].
					SetChar (_value % 10, 4);
					SetChar (_value % 100 / 10, 3);
					SetChar (_value % 1000 / 100, 2);
					SetChar (_value / 1000, 1);
				}
			} else {
				//控制透明
				Color tempC = Color.white;
				tempC.a = 0;
				
				// Without centring, the layout is the same right-aligned one, but the object's
				// position is left untouched.
				if (_value < 10) {
					//各位作特殊处理
					char4.color = Color.white;
					SetChar (_value, 4);
					char2.color = tempC;
					char3.color = tempC;
					char1.color = tempC;
					
				} else if (_value < 100) {
					char3.color = Color.white;
					char4.color = Color.white;
					SetChar (_value % 10, 4);
					SetChar (_value / 10, 3);
					char1.color = tempC;
					char2.color = tempC;

				} else if (_value < 1000) {
					char2.color = Color.white;
					char3.color = Color.white;
					char4.color = Color.white;
					SetChar (_value % 10, 4);
					SetChar (_value % 100 / 10, 3);
					SetChar (_value / 100, 2);
					char1.color = tempC;
				} else {
					char1.color = Color.white;
					char2.color = Color.white;
					char3.color = Color.white;
					char4.color = Color.white;
					SetChar (_value % 10, 4);
					SetChar (_value % 100 / 10, 3);
					SetChar (_value % 1000 / 100, 2);
					SetChar (_value / 1000, 1);
				}

			}
		} else {
			//对于游戏过程中，则不需要考虑居中情况
			Color tempC = Color.white;
			tempC.a = 0;
			// During play, digits fill from char1 to the left; for 37, char1 shows 3, char2 shows
			// 7, and char3 and char4 are hidden.
			if (_value < 10) {
				//各位作特殊处理
				char1.color = Color.white;
				SetChar (_value, 1);
				char2.color = tempC;
				char3.color = tempC;
				char4.color = tempC;
				
			} else if (_value < 100) {
				char1.color = Color.white;
				char2.color = Color.white;
				SetChar (_value % 10, 2);
				SetChar (_value / 10, 1);
				char3.color = tempC;
				char4.color = tempC;
				
			} else if (_value < 1000) {
				char1.color = Color.white;
				char2.color = Color.white;
				char3.color = Color.white;
				SetChar (_value % 10, 3);
				SetChar (_value % 100 / 10, 2);
				SetChar (_value / 100, 1);
				char4.color = tempC;
			} else {
				char1.color = Color.white;
				char2.color = Color.white;
				char3.color = Color.white;
				char4.color = Color.white;
				SetChar (_value % 10, 4);
				SetChar (_value % 100 / 10, 3);
				SetChar (_value % 1000 / 100, 2);
				SetChar (_value / 1000, 1);
			}
		}
		
	}
	/// <summary>
	/// 依顺序设定数字
	/// </summary>
	/// <param name="_value">Value.</param>
	/// <param name="_index">Index.</param>
	private void SetChar(int _value, int _index) {
		// _index picks slot 1 to 4, and any other index changes nothing. _value indexes chars
		// directly, so chars must hold the digit sprites 0 to 9 in that order.
		switch (_index) {
		case 1:
			char1.sprite = chars[_value];
			break;
		case 2:
			char2.sprite = chars[_value];
			break;
		case 3:
			char3.sprite = chars[_value];
			break;
		case 4:
			char4.sprite = chars[_value];
			break;
		}
	}
}
