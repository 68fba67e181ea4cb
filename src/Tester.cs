/*
 * Drives simulated finger input for test scripts: protected helpers take world positions, move a
 * finger image there and pass the matching screen point to the shared SWMain's down, move and up
 * handlers. OnEnable must run first, since it creates the finger that every helper moves. The
 * button helpers look a Button up by name, find its center from its anchor point and size, and
 * report through DisplayError when no button is found.
 */
using UnityEngine;
using System.IO;

public class Tester : MonoBehaviour {

    public Texture2D fingerTexture;

    ImageView finger = null;

	void OnEnable () {
        if (fingerTexture == null) Debug.Log("FingerTexture Not set!");

        DontDestroyOnLoad(this);
        this.transform.position = Vector3.zero;

		// The finger starts parked far off to the side at x 999999 and only comes into view on the
		// first simulated touch.
		finger = ImageView.Create("TEST_FINGER", fingerTexture, this.transform);
        finger.anchorPoint = new Vector2(0.1f, 0.92f);
        finger.SizeToFit(3);
        finger.transform.localPosition = new Vector3(999999, 0, -5000);
        finger.renderMode = RenderMode.RGBA_FRONT;
	}

    public SWMain swmain { get { return SWMain.sharedSWMain; } }
    protected void TouchDown(Vector3 pos)
    {
        UpdateFingerPosition(pos);
        swmain.OnFingerDown(ToScreenPos(pos));
        // Plays a single short pulse from full scale down to 0.9 over 0.1 seconds to show the
        // press.
        SWAnimator.DoRepeatAnimation(finger.transform, null, "localScale", Vector3.one, Vector3.one * 0.9f, 0.1f, 1, AnimatorEaseType.AnimationCurve);
    }
    protected void TouchUp(Vector3 pos)
    {
        UpdateFingerPosition(pos);
        swmain.OnFingerUp(ToScreenPos(pos));
    }
    protected void MoveTo(Vector3 pos)
    {
        UpdateFingerPosition(pos);
        swmain.OnFingerMove(ToScreenPos(pos));
    }
    protected void HitButton(string buttonName)
    {
        Button bu = Button.Find(buttonName);
        if (!bu)
        {
            DisplayError("Button(" + buttonName + ") not exist");
            return;
        }
        Vector3 pos = GetButtonCenter(bu);
        Debug.Log("Hit Button(" + buttonName + ") " + pos);
        TouchDown(pos);
        TouchUp(pos);
    }
    protected void DragButton(string buttonName, Vector3 to)
    {
        Button bu = Button.Find(buttonName);
        if (!bu)
        {
            DisplayError("Button(" + buttonName + ") not exist");
            return;
        }
        // ToVec2 drops z, so the drag starts from the button center at depth 0.
        Vector3 pos = ToVec2(GetButtonCenter(bu));
        TouchDown(pos);
        MoveTo(to);
        TouchUp(to);
    }
    protected void CallButtonEvent(string buttonName)
    {
        Button bu = Button.Find(buttonName);
        if (!bu)
        {
            DisplayError("Button(" + buttonName + ") not exist");
            return;
        }
        Vector3 pos = ToVec2(GetButtonCenter(bu));
        UpdateFingerPosition(pos);
        SWAnimator.DoRepeatAnimation(finger.transform, null, "localScale", Vector3.one, Vector3.one * 0.9f, 0.1f, 1, AnimatorEaseType.AnimationCurve);
        // Unlike HitButton, this skips SWMain and sends OnDown and OnUp straight to the button.
        bu.SendMessage("OnDown", ToVec2(pos));
        bu.SendMessage("OnUp", ToVec2(pos));
    }
    protected Vector2 ToVec2(Vector3 v) { return new Vector2(v.x, v.y); }
    private Vector2 ToScreenPos(Vector3 pos)
    {
        Vector2 ret = (Vector2)Camera.main.WorldToScreenPoint(pos);
        // Clamps both coordinates to at least 1 pixel, so a point at (-20, 0.4) becomes (1, 1).
        if (ret.x < 1) ret.x = 1;
        if (ret.y < 1) ret.y = 1;
        return ret;
    }

    protected Vector3 GetButtonCenter(Button bu)
    {
        // Offset from the anchor to the middle: anchor (0, 0) on a 100 by 40 button gives (50,
        // 20), and anchor (0.5, 0.5) gives no offset.
        Vector3 center = (Vector3)(bu.anchorPoint * -1f + new Vector2(.5f, .5f));
        center.x = center.x * bu.width;
        center.y = center.y * bu.height;
        Vector3 p = bu.transform.position;
        return new Vector3(p.x + center.x, bu.transform.position.y + center.y, bu.transform.position.z);
    }
    protected Vector3 GetImageViewCenter(ImageView imgView)
    {
        Vector3 center = (Vector3)(imgView.anchorPoint * -1f + new Vector2(.5f, .5f));
        center.x = center.x * imgView.width;
        center.y = center.y * imgView.height;
        Vector3 p = imgView.transform.position;
        return new Vector3(p.x + center.x, imgView.transform.position.y + center.y, imgView.transform.position.z);
    }

    private void UpdateFingerPosition(Vector3 pos)
    {
        // Keeps the finger at the same depth of -5000 that OnEnable gives it, whatever z the
        // caller passed.
        pos.z = -5000;
        finger.transform.position = pos;
    }

    protected void Assert(bool condition, string errorTxt)
    {
       if (condition == false)
       {
           DisplayError(errorTxt);
       }
    }

    protected void TestEnd()
    {
       ;
    }

    private void DisplayError(string err)
    {
    }
    protected void HideFinger()
    {
        finger.transform.localPosition = new Vector3(9999, 9999, 0);
    }
}
