/*
 * Draws an immediate-mode text field for entering an install code, placed over this object's
 * position on screen. While the field has focus it opens the numeric on-screen keyboard. It shows
 * or hides the label and bCompleted objects on the main camera's SellCheckScene depending on
 * whether any text has been entered. Start and OnGUI repeat the same layout math, so each GUI pass
 * follows the current orientation and camera.
 */
using UnityEngine;

public class CheckInput : MonoBehaviour
{	
	public string text = string.Empty;
	
	/// <summary>
	/// Static, so all instances share one keyboard handle. It is null while the field is unfocused,
	/// which makes OnGUI open the keyboard only once per focus.
	/// </summary>
	private static TouchScreenKeyboard keyboard;
	
	/// <summary>
	/// Character limit passed to GUI.TextField.
	/// </summary>
	private int maxNumber = 16;
	
	GUIStyle textFieldStyle = new GUIStyle();
	
	private int _fontSize;
	
	private Vector2 point;
	
	private float mscale;
	
	private int Swidth;
	
	private int Sheight;

	private string language = "en";
	
	public void Start()
	{
		if(Application.systemLanguage == SystemLanguage.Chinese){
			language = "cn";
		}else{
			language = "en";
		}

		textFieldStyle.alignment = TextAnchor.MiddleLeft;
		textFieldStyle.hover.textColor = new Color(0.6f, 0.6f, 0.6f);
		textFieldStyle.active.textColor = new Color(1, 1, 1);
		textFieldStyle.normal.textColor = new Color(1, 1, 1);
		float size =  0f;
		// Portrait divides the world-unit sizes by 1.75 to shrink the field. Example: font size
		// 500 / 1.75 = 285.7, which truncates to 285.
		if (SellCheckScene.isPortrait) {
			size = 1.75f ;
		}else{
			size = 1f;
		}
		
		_fontSize=(int)(500f/size);
		
		// Screen position of the field's centre: the object's position scaled by 1/size and
		// shifted 200/size world units to the left.
		point=Camera.main.WorldToScreenPoint(transform.position/size+new Vector3(-200f/size,0,0));
		
		// The number of screen pixels one world unit along x covers, measured at the origin. It
		// converts width, height and font size to pixels. Example: landscape with mscale 0.1 gives
		// a width of 550, a height of 50 and a font size of 50.
		mscale =  (Camera.main.WorldToScreenPoint (new Vector3 (1, 0, 0)) - Camera.main.WorldToScreenPoint (Vector3.zero)).x ;
		
		Swidth = (int)(5500f/size * mscale) ;
		
		
		Sheight = (int)(500f/size * mscale) ;
		
		
		textFieldStyle.fontSize = _fontSize; 
		
		textFieldStyle.fontSize =  (int)(textFieldStyle.fontSize * mscale); 
	}
	
	private void OnGUI()
	{	

		float size =  0f;
		if (SellCheckScene.isPortrait) {
			size = 1.75f ;
		}else{
			size = 1f;
		}
		
		_fontSize=(int)(500f/size);
		
		point=Camera.main.WorldToScreenPoint(transform.position/size+new Vector3(-200f/size,0,0));
		
		mscale =  (Camera.main.WorldToScreenPoint (new Vector3 (1, 0, 0)) - Camera.main.WorldToScreenPoint (Vector3.zero)).x ;
		
		Swidth = (int)(5500f/size * mscale) ;
		
		
		Sheight = (int)(500f/size * mscale) ;
		
		
		
		textFieldStyle.fontSize = _fontSize; 
		
		textFieldStyle.fontSize =  (int)(textFieldStyle.fontSize * mscale); 
		
		// The name has to be set just before the TextField call so that focus can be found under
		// "Text".
		GUI.SetNextControlName("Text");
		if (GUI.GetNameOfFocusedControl() == "Text")
		{
            if (CheckInput.keyboard == null)
            {
				if(language.Equals("cn")){
                	CheckInput.keyboard = TouchScreenKeyboard.Open(this.text, TouchScreenKeyboardType.NumberPad, false, false, false, false, "请输入安装码");
				}else if(language.Equals("en")){
					CheckInput.keyboard = TouchScreenKeyboard.Open(this.text, TouchScreenKeyboardType.NumberPad, false, false, false, false, "Enter your password");
				}else{
					CheckInput.keyboard = TouchScreenKeyboard.Open(this.text, TouchScreenKeyboardType.NumberPad, false, false, false, false, "Enter your password");
				}
            }	
			GUI.FocusControl("Text");
			// GUI rects use a top-left origin with y pointing down, while WorldToScreenPoint has y
			// pointing up. The y value is therefore flipped with pixelHeight, and half the width
			// and height is subtracted to centre the rect on point.
			this.text=GUI.TextField(new Rect(this.point.x-this.Swidth/2f, Camera.main.pixelHeight - this.point.y-this.Sheight/2f, (float)this.Swidth, (float)this.Sheight) , this.text, this.maxNumber, this.textFieldStyle);
            Camera.main.GetComponent<SellCheckScene>().label.SetActive(false);
        }
		else
		{
			// Clearing the handle when focus is lost lets the next focus open a fresh keyboard.
			CheckInput.keyboard = null;
			this.text= GUI.TextField (new Rect (this.point.x - this.Swidth/2f, Camera.main.pixelHeight - this.point.y - this.Sheight/2f, (float)this.Swidth, (float)this.Sheight),this.text,this.maxNumber,this.textFieldStyle);

			if(this.text.Equals(string.Empty)){
				Camera.main.GetComponent<SellCheckScene>().label.SetActive(true);		
				Camera.main.GetComponent<SellCheckScene>().bCompleted.SetActive(false);
			}else{
				Camera.main.GetComponent<SellCheckScene>().label.SetActive(false);
				Camera.main.GetComponent<SellCheckScene>().bCompleted.SetActive(true);
			}

		}
		//替换朝鲜语环境下的回车字符
		this.text = this.text.Replace ("\n", string.Empty);
	}

    private void Update(){
		// Runs every frame and applies the same empty-or-not visibility rule as the unfocused
		// branch of OnGUI.
		if(this.text.Equals(string.Empty)){
			Camera.main.GetComponent<SellCheckScene>().label.SetActive(true);		
			Camera.main.GetComponent<SellCheckScene>().bCompleted.SetActive(false);
		}else{
			Camera.main.GetComponent<SellCheckScene>().label.SetActive(false);
			Camera.main.GetComponent<SellCheckScene>().bCompleted.SetActive(true);
		}
    }
}
