/*
 * A tappable text box drawn by a TextMesh. OnUp opens the device keyboard and marks this field as
 * focused, and Update copies the keyboard text into the field each frame while it stays focused.
 * Setting text shows the placeholder in gray when empty and the value in black otherwise. Find
 * looks a field up by GameObject name.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(TextMesh))]
[ExecuteInEditMode]
public class SellTextField : MonoBehaviour {
	[SerializeField]
	[HideInInspector]
	public float width;

	[HideInInspector]
	[SerializeField]
	public float height;

    [HideInInspector]
    [SerializeField]
    public Vector2 anchorPoint;

    [SerializeField]
    [HideInInspector]
    private string _text = string.Empty;

    [HideInInspector]
    [SerializeField]
    public string placeHolder = string.Empty;

    public string text{
        set{
            _text = value;
            if (string.IsNullOrEmpty(value))
            {
                this.GetComponent<TextMesh>().text = this.placeHolder;
                this.GetComponent<TextMesh>().color = Color.gray;
            }
            else
            {
                this.GetComponent<TextMesh>().text = value;
                this.GetComponent<TextMesh>().color = Color.black;
            }

        }
        get{
            return _text;
        }
    }

    public static TouchScreenKeyboard tKeyboard;
    public static SellTextField focusedTextField;

    private void Awake()
    {
        // Resets anchorPoint to the centre on every Awake, replacing any serialized value.
        anchorPoint = new Vector2(0.5f,0.5f);
    }

    /// <summary>
    /// 查找组件
    /// </summary>
    public static SellTextField Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go != null)
        {
            return go.GetComponent<SellTextField>();
        }

        return null;
    }

	private void OnUp()
	{
        // Keyboard and focus are static and shared by all fields, so opening one field hands the
        // keyboard to it. The previous field stops mirroring because Update checks
        // focusedTextField == this.
        focusedTextField = this;
        tKeyboard = null;
		TouchScreenKeyboard.hideInput = true;
		tKeyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, false, false, false);
	}

	private void Update(){
		if (tKeyboard != null && focusedTextField == this)
		{
			this.text = tKeyboard.text;
		}
	}
}
